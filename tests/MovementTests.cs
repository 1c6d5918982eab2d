/*
 * Checks the player's character controller and body one line of input at a time: walking and
 * sprinting speed, turning, the crouch and crawl heights, falling, climbing a crate, cover against
 * a wall, carrying the hostage, and the enemy aim target's height.
 */
using UnityEngine;
using Xunit;

public class MovementTests : SceneTest
{
    Animator Animator => Of<Animator>(level.PlayerBody);
    float Height => Of<CharacterController>(level.Player).height;

    /// <summary>
    /// Returns how far the player's z moved while the line ran, measured from the z before the run.
    /// </summary>
    float Travel(string line)
    {
        float start = Player.position.z;
        level.Run(line);
        return Player.position.z - start;
    }

    [Fact]
    public void WalkingForwardMovesThePlayerAndTheBody()
    {
        level.Run("Vertical=1 x10");
        Vector3 position = Player.position;
        // Ten runs of walking forward cover 1.2 units, which is 0.12 per run.
        Assert.Equal(1.2f, position.z, 2);
        Assert.True(Animator.GetBool("isMoving"));
        Assert.Equal(position.z, level.PlayerBody.transform.position.z, 3);
        level.Run("Horizontal=1 x5");
        // Walking toward +x turns the body to a yaw of 90.
        Assert.Equal(90, level.PlayerBody.transform.eulerAngles.y, 1);
    }

    [Fact]
    public void SprintingIsFasterUntilReleased()
    {
        // The first run switches sprint on. The next ten runs then cover 2 units, 0.2 per run,
        // against 0.12 per run for walking.
        level.Run("Vertical=1 Sprint");
        Assert.Equal(2f, Travel("Vertical=1 Sprint x10"), 2);
        // A run without Sprint lets it go, and ten runs cover 1.2 again.
        level.Run("Vertical=1");
        Assert.Equal(1.2f, Travel("Vertical=1 x10"), 2);
    }

    [Fact]
    public void CrouchTapsAndCrawlHold()
    {
        level.Run("x2");
        // A single tap toggles crouching, at height 1, and a second tap stands the player back up
        // at 1.9.
        level.Run("Crouch");
        level.Run("x2");
        Assert.Equal(1f, Height);
        Assert.True(Animator.GetBool("isCrouching"));
        level.Run("Crouch");
        level.Run("x2");
        Assert.Equal(1.9f, Height);
        Assert.False(Animator.GetBool("isCrouching"));
        // Holding Crouch for twenty runs goes to crawling at height 0.6. A tap from crawling goes
        // back to crouching, not to standing.
        level.Run("Crouch x20");
        level.Run("x2");
        Assert.True(Animator.GetBool("isCrawling"));
        Assert.Equal(0.6f, Height);
        level.Run("Crouch");
        level.Run("x2");
        Assert.False(Animator.GetBool("isCrawling"));
        Assert.True(Animator.GetBool("isCrouching"));
        Assert.Equal(1f, Height);
    }

    [Fact]
    public void AFallStopsOnTheFloor()
    {
        // The fall ends at y -0.05, the same height that Place uses for standing on the floor.
        Player.position = new Vector3(0, 3, 0);
        level.Run("x100");
        Assert.Equal(-0.05f, Player.position.y, 2);
    }

    [Fact]
    public void JumpClimbsOnlyACrateInReach()
    {
        Place(0, 0);
        level.Run("Jump x5");
        Assert.Equal(-0.05f, Player.position.y, 2);
        // At (-4, 1.5) a crate is in reach, and the jump lands the player on top of it at y 0.95,
        // moved to z 2.
        Place(-4, 1.5f);
        level.Run("Jump");
        level.Run("x5");
        Assert.Equal(1f, Player.position.y + 0.05f, 2);
        Assert.Equal(2f, Player.position.z, 2);
    }

    [Fact]
    public void CoverStopsForwardMovementOnlyAtAWall()
    {
        // Cover away from any wall does not stop movement: five runs still cover 0.6.
        level.Run("Cover");
        Assert.Equal(0.6f, Travel("Vertical=1 x5"), 2);
        // At (4, 2) the player is at a wall, so cover holds forward travel at 0.
        Place(4, 2);
        level.Run("Cover");
        Assert.Equal(0, Travel("Vertical=1 x5"), 3);
    }

    [Fact]
    public void ETakesUpAndDropsTheHostage()
    {
        // The hostage is at (8, 2.2) and is carried at the carryBody transform.
        Transform hostage = level.Hostage.transform, carry = Of<CharacterMovementScript>(level.Player).carryBody;
        Place(8, 2.2f);
        level.Run("E");
        level.Run("Horizontal=-1 x10");
        Assert.Equal(carry.position.x, hostage.position.x, 3);
        Assert.Equal(carry.position.y, hostage.position.y, 3);
        // A second E drops the hostage. The hostage then stays where it fell while the carry point
        // moves more than a unit past it.
        level.Run("E");
        float dropped = hostage.position.x;
        level.Run("Horizontal=-1 x10");
        Assert.Equal(dropped, hostage.position.x);
        Assert.True(carry.position.x < dropped - 1);
    }

    [Fact]
    public void TheAimTargetFollowsTheStance()
    {
        Transform target = GameObject.FindWithTag("EnemyAimTarget").transform;
        // Measured from the player's position, the aim target sits 0.8 up when standing, 0.4 when
        // crouched and 0.1 when crawling.
        level.Run("x2");
        Assert.Equal(0.8f, target.position.y - Player.position.y, 3);
        level.Run("Crouch");
        Assert.Equal(0.4f, target.position.y - Player.position.y, 3);
        level.Run("Crouch x20");
        Assert.Equal(0.1f, target.position.y - Player.position.y, 3);
    }
}
