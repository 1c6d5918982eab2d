/*
 * Checks that player damage applies, that GodMode ignores it, and that death shows the panel and
 * blocks moving and firing.
 */
using Xunit;

public class HealthTests : SceneTest
{
    [Fact]
    public void DamageLowersHealthAndDeathStopsThePlayerUnlessInGodMode()
    {
        var health = Of<Health>(level.Player);
        // Five damage leaves 15 health, so the player starts at 20.
        level.Run("x2");
        health.TakeDamage(5);
        Assert.Equal(15, health.currentHealth);
        health.GodMode = true;
        health.TakeDamage(50);
        Assert.Equal(15, health.currentHealth);
        Assert.False(level.DeathPanel.activeSelf);
        health.GodMode = false;
        health.TakeDamage(15);
        Assert.True(level.DeathPanel.activeSelf);
        // Once the player is dead, walking and aimed fire do nothing: the player stays at z 0 and
        // the pistol keeps all 6 rounds.
        level.Run("Vertical=1 Aim x40");
        level.Run("Aim Fire1");
        Assert.Equal(0, Player.position.z);
        Assert.Equal(6, Of<GunInfo>(level.Weapons[0]).ammoInMagazine);
    }
}
