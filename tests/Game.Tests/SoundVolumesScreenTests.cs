/*
 * Drives the sound-volume window, and the settings window built on it, through real UI components
 * under a canvas that is switched on only after every field is wired. One test checks how the
 * sliders map volumes and keep a floor. The other checks the slide-in from a screen point, the
 * colour flash after saving a name, and that saving an empty name reports nothing.
 */
using System.Collections.Generic;
using Gyro;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.UiScene;

namespace Game.Tests;

public class SoundVolumesScreenTests : WorldTest
{
    /// <summary>
    /// Generic so the settings test can build its subclass with the same four controls and then add
    /// its own fields.
    /// </summary>
    private static T VolumesWindow<T>(Canvas canvas) where T : SoundVolumesScreen
    {
        var w = Add<T>(canvas, "Window");
        w.gameObject.AddComponent<UISHTScaleWithAlphaFromPoint>();
        w.buttonSound = Add<UIButton>(w, "SoundButton");
        w.sliderSound = Add<Slider>(w, "SoundSlider");
        w.buttonMusic = Add<UIButton>(w, "MusicButton");
        w.sliderMusic = Add<Slider>(w, "MusicSlider");
        return w;
    }

    [Fact]
    public void SlidersKeepTheFloorAndMapVolumes()
    {
        var canvas = InactiveCanvas();
        var w = VolumesWindow<SoundVolumesScreen>(canvas);
        canvas.gameObject.SetActive(true);
        var sound = new List<float>();
        var music = new List<float>();
        w.SetVolumeListeners(sound.Add, music.Add);
        // A volume of 0.5 shows as slider 0.55, matching a slider span of 0.1 to 1 mapped
        // linearly: 0.1 + 0.5 × 0.9 = 0.55.
        w.SetVolumes(0.5f, 1f);
        Assert.Equal(0.55f, w.sliderSound.value, 4);
        Assert.Equal(0.5f, sound[^1], 4);
        Assert.Equal(1f, music[^1], 4);

        // A value under the floor is pulled back to 0.1, and the listener hears volume 0.
        w.sliderSound.value = 0.02f;
        Assert.Equal(0.1f, w.sliderSound.value, 4);
        Assert.Equal(0f, sound[^1], 4);
        // The music button mutes: its slider drops to the floor and the listener gets 0.
        Click(w.buttonMusic);
        Assert.Equal(0.1f, w.sliderMusic.value, 4);
        Assert.Equal(0f, music[^1], 4);
    }

    [Fact]
    public void SettingsSaveReportsANameAndFlashes()
    {
        var canvas = InactiveCanvas();
        var w = VolumesWindow<SettingsWindow>(canvas);
        w.saveButton = Add<UIButton>(w, "Save");
        w.playerNameInput = Add<TMP_InputField>(w, "Name");
        TMP_Text text = w.playerNameInputText = Add<TextMeshProUGUI>(w.playerNameInput, "Text");
        canvas.gameObject.SetActive(true);

        var names = new List<string>();
        w.SetListeners(names.Add, null, null);
        w.SetScreenPointForTransition(new Vector3(100f, 0f));
        w.Show();
        // After one step the window is still near the start point at x 100; twenty more steps
        // bring it to rest at zero.
        Engine.Step();
        Assert.True(w.transform.localPosition.x > 50f);
        Engine.Run(20);
        Assert.Equal(Vector3.zero, w.transform.localPosition);

        w.playerNameInput.text = "Bob";
        Click(w.saveButton);
        var colors = new List<Color>();
        // Only colour changes are kept, so the flash reads as alternating black and white entries.
        for (int i = 0; i < 40; i++)
        {
            Engine.Step();
            if (colors.Count == 0 || colors[^1] != text.color)
            {
                colors.Add(text.color);
            }
        }
        Assert.Equal(new[] { Color.black, Color.white, Color.black, Color.white }, colors);
        w.playerNameInput.text = string.Empty;
        // With an empty name the listener is not called, so Bob stays the only report.
        Click(w.saveButton);
        Assert.Equal(new[] { "Bob" }, names);
    }
}
