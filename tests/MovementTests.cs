using UnityEngine;
using Xunit;

[Collection("Scene")]
public class MovementTests
{
    readonly Level level = new();

    [Fact]
    public void WalkingForwardMovesThePlayerAndTheBody()
    {
        level.Run("Vertical=1 x10");
        Vector3 position = level.Player.transform.position;
        Assert.Equal(1.2f, position.z, 2);
        Assert.True(level.PlayerBody.GetComponent<Animator>().GetBool("isMoving"));
        Assert.Equal(position.z, level.PlayerBody.transform.position.z, 3);
        level.Run("Horizontal=1 x5");
        Assert.Equal(90, level.PlayerBody.transform.eulerAngles.y, 1);
    }
}
