/*
 * Aims at the enemy's head, shoots it twice to turn it into a corpse, then carries the corpse away
 * with E.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EnemyTests : SceneTest
{
    [Fact]
    public void HeadShotsKillTheEnemyIntoACarriableCorpse()
    {
        var enemy = Of<Enemy>(level.Enemy);
        level.Run("Aim Mouse_Y=1");
        level.Run("Aim x40");
        level.Run("Aim Fire1");
        // One head shot leaves the enemy with 25 health. The second shot tags the enemy as a
        // corpse, and the crosshair then turns white.
        Assert.Equal(25, enemy.currentHealth);
        level.Run("Aim");
        level.Run("Aim Fire1");
        level.Run("Aim x2");
        Assert.Equal("Corpse", level.Enemy.tag);
        Assert.Equal(Color.white, Of<Image>(level.CrossHair).color);
        level.Run("x2");
        // The player walks up to the corpse, picks it up with E and backs off, and the corpse
        // keeps the player's z.
        level.Run("Vertical=1 x90");
        level.Run("E");
        level.Run("Vertical=-1 x10");
        Assert.Equal(Player.position.z, level.Enemy.transform.position.z, 3);
    }
}
