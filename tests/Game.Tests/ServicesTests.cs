/*
 * Checks that showing a respawn interstitial leaves the session status unchanged, still InLevel,
 * as soon as the call returns.
 */
using Gyro;
using Xunit;

namespace Game.Tests;

public class ServicesTests : WorldTest
{
    [Fact]
    public void AnInterstitialGivesBackTheSessionStatusItInterrupted()
    {
        SessionManager.SetSessionStatus(GameSessionStatus.InLevel);
        AdController.ShowInterstitial(InterstitialAdPlacement.Respawn, result => { }, 2);
        Assert.Equal(GameSessionStatus.InLevel, SessionManager.CurrentSessionStatus);
    }
}
