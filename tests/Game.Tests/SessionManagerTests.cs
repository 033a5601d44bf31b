using Gyro;
using UnityEngine;
using Xunit;

namespace Game.Tests;

public class SessionManagerTests : WorldTest
{
    [Fact]
    public void StatusAndPlayTimeAcrossPausesAreKeptAndSaved()
    {
        new GameObject("SessionManager").AddComponent<SessionManager>();
        Assert.Equal(GameSessionStatus.Loading, SessionManager.CurrentSessionStatus);
        SessionManager.SetSessionStatus(GameSessionStatus.Map);
        SessionManager.SetSessionStatus(GameSessionStatus.Map);
        Assert.Equal(GameSessionStatus.Loading, SessionManager.PreviousSessionStatus);
        SessionManager.SetSessionStatus(GameSessionStatus.InterstitialAd);

        Engine.Run(60);
        Engine.SendApplicationPause(true);
        Engine.Run(120);
        Engine.SendApplicationPause(false);
        Engine.Run(60);

        // Back from an ad, the status before it returns; the time in the background is not play.
        Assert.Equal((GameSessionStatus.Map, GameSessionStatus.InterstitialAd), (SessionManager.CurrentSessionStatus, SessionManager.PreviousSessionStatus));
        Assert.Equal(2f, SessionManager.TotalPlayTime, 2);
        Assert.Equal(2f, SessionManager.TimeSpentInBackground, 2);
        SessionManager.ReturnToPreviousSessionStatus();
        Assert.Equal((GameSessionStatus.InterstitialAd, GameSessionStatus.Unknown), (SessionManager.CurrentSessionStatus, SessionManager.PreviousSessionStatus));

        // The next launch reads what the pause saved.
        Engine.Reset();
        new GameObject("SessionManager").AddComponent<SessionManager>();
        Assert.Equal((GameSessionStatus.Loading, GameSessionStatus.InterstitialAd), (SessionManager.CurrentSessionStatus, SessionManager.PreviousSessionStatus));
        Assert.Equal(1f, SessionManager.TotalPlayTime, 2);
    }
}
