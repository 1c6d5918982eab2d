/*
 * Drives the level's camera through input lines run by level.Run and checks the results. The first
 * test covers the camera's offset after a mouse turn, the zoom from field of view 60 to 40 while
 * aiming, the snap to the aim target and the return to 60. The second test covers a wall behind
 * the player pulling the camera close and setting the body material's dissolve amount from the hit
 * distance.
 */
using UnityEngine;
using Xunit;

public class CameraTests : SceneTest
{
    Transform Camera => level.Camera.transform;
    float Fov => Of<UnityEngine.Camera>(level.Camera).fieldOfView;

    [Fact]
    public void MouseTurnsTheCameraAndAimingZoomsToTheAimTarget()
    {
        level.Run("Mouse_X=45");
        // After Mouse_X=45 the camera sits 3 units toward -x from the player, compared to two
        // decimals.
        Assert.Equal(Player.position.x - 3, Camera.position.x, 2);
        Assert.Equal(60, Fov);
        level.Run("Aim x60");
        Assert.Equal(40, Fov);
        Assert.True(Vector3.Distance(Camera.position, Of<playerCamera>(level.Camera).aimCamTarget.position) < 0.05f);
        // A line without Aim lets go of aiming, and two runs are enough for the view to widen back
        // to 60.
        level.Run("x2");
        Assert.Equal(60, Fov);
    }

    [Fact]
    public void AWallBehindThePlayerPullsTheCameraInAndDissolves()
    {
        var cam = Of<playerCamera>(level.Camera);
        Material material = Of<Renderer>(level.PlayerBody).material;
        // At (-4, 4.6) a wall stands behind the player, so the camera comes within 1.5 units of
        // the player.
        Place(-4, 4.6f);
        Assert.True(Vector3.Distance(Camera.position, Player.position) < 1.5f);
        Assert.True(cam.hitDistance > 0);
        // The dissolve amount is 0.9 minus the hit distance: a hitDistance of 0.5 gives 0.4,
        // compared to four decimals.
        Assert.Equal(0.9f - cam.hitDistance, material.GetFloat("_DissolveAmount"), 4);
        Place(0, 0);
        // Out in the open at (0, 0) the amount falls back to -0.1.
        Assert.Equal(-0.1f, material.GetFloat("_DissolveAmount"));
    }
}
