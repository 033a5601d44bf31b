/*
 * Exercises HUD widgets frame by frame: an FPS readout averaged over its window, a
 * scene-statistics panel that refreshes on a timer or on demand, a currency label that pulses on a
 * changed value, and an XP bar whose fill is kept within 0 and 1.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.UiScene;

namespace Game.Tests;

public class HudTests : WorldTest
{
    [Fact]
    public void HudFPSShowsTheAverageFrameRate()
    {
        var text = new GameObject("FPS").AddComponent<HudFPS>().GetComponent<Text>();
        // After 20 frames of 0.02 s the readout is still empty. After 30 it shows 1 / 0.02 = 50
        // FPS in "00.0" form.
        Engine.Run(20, 0.02f);
        Assert.Equal(string.Empty, text.text);
        Engine.Run(10, 0.02f);
        Assert.Equal(50f.ToString("00.0") + " FPS", text.text);
    }

    [Fact]
    public void HudStatsCountsTheScene()
    {
        var hud = new GameObject("Stats").AddComponent<HudStats>();
        hud.textStats = Add<Text>(hud, "Text");
        hud.buttonRefresh = Add<Button>(hud, "Refresh");
        hud.eventSystem = new GameObject("EventSystem");
        hud.eventSystem.SetActive(false);
        hud.eventSystem.AddComponent<EventSystem>();
        var box = new GameObject("Box", typeof(BoxCollider), typeof(MeshRenderer));
        box.AddComponent<MeshFilter>().sharedMesh = new Mesh { vertices = new Vector3[4], triangles = new int[6] };
        new GameObject("Hidden", typeof(SphereCollider)).SetActive(false);
        new GameObject("Ignored").layer = 4;

        // Within the first 50 steps the HUD turns on its EventSystem but has not yet written
        // stats, and 20 more steps produce them.
        Engine.Run(50);
        Assert.True(EventSystem.current != null);
        Assert.Equal(string.Empty, hud.textStats.text);
        Engine.Run(20);
        // The six counted objects are Stats, Text, Refresh, EventSystem, Box and Hidden, since
        // "Ignored" is on layer 4. Hidden is the one inactive object. The mesh has 4 vertices and
        // 6 indices, which make 2 faces. The colliders are the box and the sphere.
        foreach (string line in new[] { "GameObjects: 6", "active: 5", "inactive: 1", "Vertices: 4", "Faces: 2", "Colliders: 2" })
        {
            // A newline is appended to both sides so that each expected line must match a whole
            // line, the last one included.
            Assert.Contains(line + "\n", hud.textStats.text + "\n");
        }
        new GameObject("Late");
        // Setting the static refresh flag forces a recount on the next step, which picks up
        // "Late".
        HudStats.refresh = true;
        Engine.Step();
        Assert.Contains("GameObjects: 7", hud.textStats.text);
    }

    [Fact]
    public void CurrencyPulsesOnANewValue()
    {
        var display = new GameObject("Coins").AddComponent<CurrencyDisplay>();
        Transform value = (display.valueField = Add<TextMeshProUGUI>(display, "Value")).transform;
        display.SetValue(0);
        Engine.Step();
        Assert.True(value.localScale.x > 1.3f);
        Engine.Run(15);
        display.AddValue(5);
        Engine.Run(15);
        // Setting the value already shown (0 + 5) starts no pulse, so the scale stays at one.
        display.SetValue(5);
        Engine.Step();
        Assert.Equal(Vector3.one, value.localScale);
        Assert.Equal("5", display.valueField.text);
    }

    [Fact]
    public void XPBarFillsWithinZeroAndOne()
    {
        var bar = new GameObject("XP").AddComponent<XPLevelProgressBar>();
        bar.progress = Add<UIAngledProgress>(bar, "Progress");
        Image fill = bar.progress.fillImage = Add<Image>(bar.progress, "Fill");
        bar.value = 0.4f;
        Engine.Step();
        Assert.Equal(0.4f, fill.fillAmount);
        // SetValue clamps 1.3 to 1 and applies it at once, without a step.
        bar.SetValue(1.3f);
        Assert.Equal(1f, fill.fillAmount);
    }
}
