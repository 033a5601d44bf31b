/*
 * Drives Economy directly, without the scene. Each test loads it with the onboarding segment,
 * opens a session on a level with sphere slot 0, lets game time run in fixed steps and finishes
 * the run. It then reads back stars, best times, unlocks and owned spheres, some of them after
 * Engine.Reset to show what was saved.
 */
using System.Linq;
using Gyro;
using UnityEngine;
using Xunit;

namespace Game.Tests;

public class EconomyTests : WorldTest
{
    static Economy Load()
    {
        var economy = new Economy();
        economy.Init(ABTestSegments.OnboardingNotSegmented);
        return economy;
    }

    /// <summary>
    /// The run lasts seconds × 4 steps of 0.25 s, so 10 gives 40 steps and a game time of 10000 ms;
    /// the int cast drops any part below a quarter second.
    /// </summary>
    static RunFinishInfo Finish(Economy economy, int levelID, float seconds, bool allCheckpoints = true)
    {
        Assert.Equal(StartSessionStatus.SUCCESS, economy.StartSession(levelID, new GameObjective(), 0));
        economy.StartRun(null);
        Engine.Run((int)(seconds * 4), 0.25f);
        return economy.FinishRun(allCheckpoints);
    }

    [Fact]
    public void SessionNeedsAnUnlockedLevelAndAnOwnedSphere()
    {
        Economy economy = Load();
        var objective = new GameObjective();

        // At first only level 1 is open and only slot 0 holds a sphere, so a locked level and an
        // empty slot each give their own failure code.
        Assert.Equal(StartSessionStatus.FAIL_LEVEL_LOCKED, economy.StartSession(2, objective, 0));
        Assert.Equal(StartSessionStatus.FAIL_NO_SPHERE_SELECTED, economy.StartSession(1, objective, 1));
        Assert.Equal(StartSessionStatus.SUCCESS, economy.StartSession(1, objective, 0));
        Assert.Equal(1, economy.GetSessionLevelID());
    }

    [Fact]
    public void GameTimeStopsWhilePausedAndAtTheFinish()
    {
        Economy economy = Load();
        economy.StartSession(1, new GameObjective(), 0);
        economy.StartRun(null);
        Engine.Run(60);
        economy.PauseRun(true);
        Engine.Run(120);
        Assert.InRange(economy.GetGameTime(), 999, 1001);

        economy.PauseRun(false);
        Engine.Run(30);
        Assert.InRange(economy.GetGameTime(), 1499, 1501);
        int time = economy.FinishRun(true).gameTime;
        Engine.Run(30);
        Assert.Equal(time, economy.GetGameTime());
    }

    [Fact]
    public void FinishRunKeepsTheBestTimeAndStarsUnlocksTheNextLevelAndIsSaved()
    {
        Economy economy = Load();
        RunFinishInfo info = Finish(economy, 1, 5, false);
        // Missing a checkpoint counts as no result at all: no best time, no stars, and level 2
        // stays locked.
        Assert.True(info.bestTime == 0 && info.stars == 0 && info.unlockedLevelID == 0);
        Assert.Equal(1, economy.GetLastUnlockedLevelID());

        info = Finish(economy, 1, 10);
        Assert.True(info.isNewBestTime && info.bestTime == 10000 && info.stars == 1 && info.unlockedLevelID == 2);
        info = Finish(economy, 1, 6);
        Assert.True(info.isNewBestTime && info.stars == 2);
        info = Finish(economy, 1, 12);
        // A slower run keeps the 6000 ms best, is rated on its own 12 s, and unlocks nothing
        // because level 2 is already open.
        Assert.True(!info.isNewBestTime && info.bestTime == 6000 && info.stars == 1 && info.unlockedLevelID == 0);
        Assert.Equal(3, Finish(economy, 1, 5).stars);

        Engine.Reset();
        economy = Load();
        Assert.Equal(5000, economy.GetUserLevelDetails(1).bestTime);
        // The saved total is 3, the best rating of level 1, not the sum 1 + 2 + 1 + 3 = 7 of all
        // its runs.
        Assert.Equal(3, economy.GetTotalNumberOfStars());
        Assert.Equal(2, economy.GetLastUnlockedLevelID());
    }

    [Fact]
    public void StarsOpenTheSecondArenaAndItsLastLevelUnlocksNoFurtherLevel()
    {
        Economy economy = Load();
        Finish(economy, 1, 10);
        Finish(economy, 2, 12);
        Assert.Equal(3, economy.GetLastUnlockedLevelID());
        // Level 3 is reported unlocked once level 2 is finished, yet it cannot be played yet; only
        // the second star on level 1, from the 6 s run, lets the later session open it.
        Assert.Equal(StartSessionStatus.FAIL_LEVEL_LOCKED, economy.StartSession(3, new GameObjective(), 0));

        Finish(economy, 1, 6);

        Assert.Equal(new[] { 1, 2 }, economy.GetOpenedEnvironments());
        RunFinishInfo info = Finish(economy, 3, 20);
        Assert.Equal((0, 3), (info.unlockedLevelID, economy.GetLastUnlockedLevelID()));
    }

    [Fact]
    public void SpheresUnlockByProgression()
    {
        Economy economy = Load();
        Assert.Equal(GyroSphereModels.Hexadrone, economy.GetUserSpheres()[0].model);
        Assert.Equal(5, economy.GetSlotsInfo().Count(slot => slot == null));
        Assert.Null(economy.TryUnlockUserSphere());
        Assert.False(economy.SetSelectedSphere(1));

        Finish(economy, 1, 10);
        GyroSphereData sphere = economy.TryUnlockUserSphere();

        Assert.True(sphere.slotIndex == 1 && sphere.model == GyroSphereModels.Hornet);
        // One finish yields one sphere, so a second try right after gives null.
        Assert.Null(economy.TryUnlockUserSphere());
        Assert.True(economy.SetSelectedSphere(1));
        SlotInfoVO slot = economy.GetSlotsInfo()[1];
        Assert.Equal(22f, slot.physicalInfo.maxTopSpeed);
        Assert.Equal(17.45f, slot.physicalInfo.topSpeed, 3);
        Assert.Equal(1.115f, slot.physicalInfo.handling, 3);
        Engine.Reset();
        Assert.Equal(1, Load().GetSelectedSphereData().slotIndex);
    }
}
