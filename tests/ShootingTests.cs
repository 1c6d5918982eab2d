/*
 * Checks shooting while aiming: ammo spent, bullets that hit the enemy and push loose bodies,
 * crosshair visibility and color, the bullet counter text, reload limits, and switching weapons
 * with the scroll wheel. Each weapon is read through the GunInfo on level.Weapons, with the pistol
 * at 0 and the rifle at 1.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ShootingTests : SceneTest
{
    GunInfo Pistol => Of<GunInfo>(level.Weapons[0]);
    GunInfo Rifle => Of<GunInfo>(level.Weapons[1]);
    int Bullets => GameObject.FindGameObjectsWithTag("Bullet").Length;
    Color CrossHairColor => Of<Image>(level.CrossHair).color;

    [Fact]
    public void AimedShotSpendsABulletHitsTheEnemyAndPushesBodies()
    {
        // Fire1 without aiming spends nothing, and the magazine stays at 6.
        level.Run("Fire1");
        Assert.Equal(6, Pistol.ammoInMagazine);
        level.Run("Aim x40");
        level.Run("Aim Fire1");
        Assert.Equal(5, Pistol.ammoInMagazine);
        // A shot makes one object tagged Bullet and leaves the enemy at 25 health. The bullet is
        // gone again after 100 runs.
        Assert.Equal(1, Bullets);
        Assert.Equal(25, Of<Enemy>(level.Enemy).currentHealth);
        level.Run("Aim x100");
        Assert.Equal(0, Bullets);
        // From (-8.5, 0), an aimed shot pushes the loose crate past z 10.5.
        Place(-8.5f, 0);
        level.Run("Aim x40");
        level.Run("Aim Fire1");
        level.Run("Aim x5");
        Assert.True(level.LooseCrate.transform.position.z > 10.5f);
    }

    [Fact]
    public void CrossHairShowsOnlyWhileAimingRedOverAnEnemy()
    {
        level.Run("x2");
        Assert.False(level.CrossHair.activeSelf);
        level.Run("Aim x3");
        Assert.True(level.CrossHair.activeSelf);
        // Aiming from the start lands the crosshair on the enemy, so it shows red (255, 135, 135).
        Assert.Equal((Color)new Color32(255, 135, 135, 255), CrossHairColor);
        // At (4, 1) the crosshair is off the enemy and shows white. A line without Aim hides it.
        Place(4, 1);
        level.Run("Aim");
        Assert.Equal(Color.white, CrossHairColor);
        level.Run("x2");
        Assert.False(level.CrossHair.activeSelf);
    }

    [Fact]
    public void BulletCounterFollowsShotsAndReloads()
    {
        // The counter text is the total ammo, a slash, then the rounds in the magazine.
        var counter = level.Player.transform.GetComponentInChildren<PlayerShooting>().bulletCounter;
        level.Run("Aim x2");
        Assert.Equal("12/6", counter.text);
        level.Run("Aim Fire1");
        level.Run("Aim");
        Assert.Equal("12/5", counter.text);
        // Reloading after one shot moves one round from the total into the magazine, so 12/5
        // becomes 11/6.
        level.Run("Aim Reload");
        level.Run("Aim");
        Assert.Equal("11/6", counter.text);
    }

    [Fact]
    public void ReloadTakesNoMoreThanTheTotalAndNeedsRoomAndAmmo()
    {
        level.Run("Aim x2");
        // Reloading a full magazine leaves the total at 12.
        level.Run("Aim Reload");
        Assert.Equal(12, Pistol.totalAmmoCount);
        // With 1 round loaded and 3 in total, reload moves all 3 in, giving 4 loaded and 0 left.
        Pistol.ammoInMagazine = 1;
        Pistol.totalAmmoCount = 3;
        level.Run("Aim");
        level.Run("Aim Reload");
        Assert.Equal(4, Pistol.ammoInMagazine);
        Assert.Equal(0, Pistol.totalAmmoCount);
        // With the total at 0, reload adds nothing, so the magazine stays at 3 after one more
        // shot.
        level.Run("Aim Fire1");
        level.Run("Aim Reload");
        Assert.Equal(3, Pistol.ammoInMagazine);
    }

    [Fact]
    public void ScrollSwitchesWeaponsBothWaysAndEachFiresByItsMode()
    {
        level.Run("Aim x2");
        // Scrolling up steps from the pistol to the rifle and then wraps back to the pistol.
        // Scrolling down from the pistol wraps to the rifle.
        level.Run("Aim Mouse_ScrollWheel=1");
        Assert.True(level.Weapons[1].activeSelf);
        Assert.False(level.Weapons[0].activeSelf);
        level.Run("Aim Mouse_ScrollWheel=1");
        Assert.True(level.Weapons[0].activeSelf);
        level.Run("Aim Mouse_ScrollWheel=-1");
        Assert.True(level.Weapons[1].activeSelf);
        // Holding Fire1 for 25 runs spends 4 or 5 rifle rounds out of 30.
        level.Run("Aim Fire1 x25");
        Assert.InRange(30 - Rifle.ammoInMagazine, 4, 5);
        level.Run("Aim Mouse_ScrollWheel=1");
        // Held just as long, the pistol fires only once, going from 6 to 5.
        level.Run("Aim Fire1 x25");
        Assert.Equal(5, Pistol.ammoInMagazine);
    }
}
