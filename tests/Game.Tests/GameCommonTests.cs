/*
 * Checks the text helpers in GameCommon: time formatting and the clean-up of player names.
 */
using Gyro;
using Xunit;

namespace Game.Tests;

public class GameCommonTests
{
    [Fact]
    public void TimesAreFormatted()
    {
        // 83456 ms is 1 min 23.456 s, shown with hundredths rounded to .46 in a smaller size; 3725
        // s below is 1 h 2 min 5 s.
        Assert.Equal("1:23<size=80%>.46</size>", GameCommon.FormatGameTime(83456));
        Assert.Equal("--:--", GameCommon.FormatGameTime(0));
        Assert.Equal("1:02:05", GameCommon.FormatTime(3725));
        Assert.Equal("0:05", GameCommon.FormatTime(5, false, true));
        Assert.Equal(50, GameCommon.GetGameTimeDifference(12347, 12301));
    }

    [Fact]
    public void PlayerNameEmptyGivesTheDefaultLongIsCut()
    {
        Assert.Equal("PlayerName", GameCommon.CheckPlayerName(""));
        Assert.Equal("ABCDEFGHIJKLMNO", GameCommon.CheckPlayerName("ABCDEFGHIJKLMNOPQ"));
    }
}
