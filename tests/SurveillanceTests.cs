/*
 * Runs the level step by step to check the wall camera's sweep, the turret's sweep, and their
 * detection of the player. It also checks the base alarm that follows detection, the turret's
 * return fire, and the covers listed by the player's field of view.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class SurveillanceTests : SceneTest
{
    /// <summary>
    /// Runs one empty line per step and records the model's yaw after each step, giving one entry
    /// per step.
    /// </summary>
    List<float> Yaws(GameObject model, int frames)
    {
        var yaws = new List<float>();
        for (int i = 0; i < frames; i++)
        {
            level.Run("");
            yaws.Add(model.transform.eulerAngles.y);
        }
        return yaws;
    }

    [Fact]
    public void WallCameraSweepsAndRaisesTheAlarmAfterSeeingThePlayerLongEnough()
    {
        List<float> yaws = Yaws(level.WallCameraModel, 400);
        // Over 400 steps the wall camera reaches 320–330 and 40–50 but never any yaw from 50 to
        // 320, so its sweep passes through 0.
        Assert.Contains(yaws, y => y > 320 && y < 330);
        Assert.Contains(yaws, y => y > 40 && y < 50);
        Assert.DoesNotContain(yaws, y => y > 50 && y < 320);
        // At (-14, 0) the player is in view, and after 100 runs the detection time has dropped
        // below 3.2.
        Place(-14, 0);
        level.Run("x100");
        Assert.True(level.WallCamera.currentDetectionTime < 3.2f);
        // Out of view for 150 runs, the detection time reads 5 again, and no alarm has been
        // raised.
        Place(0, 0);
        level.Run("x150");
        Assert.Equal(5f, level.WallCamera.currentDetectionTime, 1);
        Assert.False(level.Manager.BaseAlerted);
        // A 260-run stay in view is long enough to raise the base alarm.
        Place(-14, 0);
        level.Run("x260");
        Assert.True(level.Manager.BaseAlerted);
    }

    [Fact]
    public void TurretSweepsRaisesTheAlarmThenTurnsAndShoots()
    {
        var health = Of<Health>(level.Player);
        List<float> yaws = Yaws(level.TurretModel, 700);
        // Over 700 steps the turret's yaw reaches both 215–225 and 45–55.
        Assert.Contains(yaws, y => y > 215 && y < 225);
        Assert.Contains(yaws, y => y > 45 && y < 55);
        Place(12, 0);
        // The loop stops as soon as the alarm is up, and runs at most 400 steps.
        for (int i = 0; i < 400 && !level.Manager.BaseAlerted; i++) level.Run("");
        Assert.True(level.Manager.BaseAlerted);
        // At the moment of the alarm the player still has all 20 health. The turret's shots take
        // 10 over the next 75 runs.
        Assert.Equal(20, health.currentHealth);
        level.Run("x75");
        Assert.Equal(10, health.currentHealth);
        // Model at (14, -2) and player at (12, 0): it turns its back along (2, -2), a yaw of 135.
        Assert.Equal(135, level.TurretModel.transform.eulerAngles.y, 0);
    }

    [Fact]
    public void FieldOfViewListsTheCoversThatAreHiddenEvery200Ms()
    {
        var view = Of<PlayerFieldOfView>(level.Player);
        // After 11 runs one cover is listed, and 10 runs later none are.
        level.Run("x11");
        Assert.Single(view.availableCovers);
        level.Run("x10");
        Assert.Empty(view.availableCovers);
        // Moving to (-8, 3) brings one cover back into the list after 10 runs.
        Place(-8, 3);
        level.Run("x10");
        Assert.Single(view.availableCovers);
    }
}
