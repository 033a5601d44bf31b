using Gyro;
using TMPro;
using Xunit;
using static Game.Tests.UiScene;

namespace Game.Tests;

public class UnlockedArenaWindowTests : WorldTest
{
    [Fact]
    public void ShowsTheArenaAndClosesOnOk()
    {
        var canvas = InactiveCanvas();
        var window = Add<UnlockedArenaWindow>(canvas, "UnlockedArena");
        window.labelStars = Add<TextMeshProUGUI>(window, "Stars");
        window.labelArena = Add<TextMeshProUGUI>(window, "Arena");
        window.labelArenaName = Add<TextMeshProUGUI>(window, "ArenaName");
        window.buttonOk = Add<UIButton>(window, "Ok");
        canvas.gameObject.SetActive(true);

        window.SetDetails(2, 30);
        Assert.Equal("Arena 2", window.labelArena.text);
        Assert.Equal("New ISS", window.labelArenaName.text);
        Assert.EndsWith(">30", window.labelStars.text);

        Click(window.buttonOk);
        Assert.False(window.gameObject.activeSelf);
    }
}
