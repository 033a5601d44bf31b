using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Gyro;
using Gyro.AnalyticsEvent;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

namespace Game.Tests;

public class ServicesTests : WorldTest
{
    [Fact]
    public void SoundVolumesAreSavedAndReadBack()
    {
        var sound = new GameObject().AddComponent<SoundController>();
        sound.Init();
        sound.SoundVolume = 0.25f;
        sound.MusicVolume = 0.5f;
        PlayerPrefs.Save();
        Engine.Reset();
        sound = new GameObject().AddComponent<SoundController>();
        sound.Init();
        Assert.Equal((0.25f, 0.5f), (sound.SoundVolume, sound.MusicVolume));
    }

    [Fact]
    public void OnboardingActionsAreSentOncePerLevelAlsoAfterAReload()
    {
        var log = new ConcurrentQueue<string>();
        Debug.logged += log.Enqueue;
        var onboarding = new AnalyticsController().AnalyticsOnboarding;
        var started = OnboardingActionType.LevelXStarted;
        onboarding.LogAction(started, 1);
        onboarding.LogAction(started, 1);
        onboarding.LogAction(started, 2);
        PlayerPrefs.Save();
        Engine.Reset();
        new AnalyticsController().AnalyticsOnboarding.LogAction(started, 2);
        Debug.logged -= log.Enqueue;
        Assert.Equal(new[] { "level=1", "level=2" }, log.Where(l => l.StartsWith("Analytics: Onboarding action=LevelXStarted")).Select(l => l[^7..]));
    }

    [Fact]
    public void AnInterstitialShowsOnlyWhenReadyAndReportsItsResult()
    {
        var results = new List<ShowResult>();
        var respawn = InterstitialAdPlacement.Respawn;
        SessionManager.SetSessionStatus(GameSessionStatus.InLevel);
        Assert.False(AdController.CanShowInterstitial(respawn, 2));
        AdController.ShowInterstitial(respawn, results.Add, 2);
        Advertisement.SetReady("Respawn", true);
        Assert.True(AdController.CanShowInterstitial(respawn, 2));
        AdController.ShowInterstitial(respawn, results.Add, 2);
        Assert.Equal(new[] { ShowResult.Failed, ShowResult.Finished }, results);
        Assert.Equal(GameSessionStatus.InLevel, SessionManager.CurrentSessionStatus);
        Assert.False(AdController.CanShowInterstitial(respawn, 2));
    }
}
