using System.Collections.Generic;
using System.Linq;
using Gyro;
using UnityEngine;
using Xunit;
using static Game.Tests.UiScene;

namespace Game.Tests;

public class GameUITests : WorldTest
{
    public static GameUI Build()
    {
        var canvas = InactiveCanvas();
        // Each component field of a Gyro widget gets a child, as a scene wires it.
        var ui = (GameUI)Wire(canvas, typeof(GameUI));
        ui.finishScreen.starsDisplay.stars = new GameObject[0];
        ui.pauseScreen.gameObject.SetActive(false);
        ui.finishScreen.gameObject.SetActive(false);
        canvas.gameObject.SetActive(true);
        return ui;
    }

    private static Component Wire(Component parent, System.Type type)
    {
        var go = new GameObject(type.Name);
        go.transform.SetParent(parent.transform, false);
        var c = go.AddComponent(type);
        foreach (var f in type.GetFields().Where(f => type.Namespace == "Gyro" && f.FieldType.IsSubclassOf(typeof(Component)) && f.FieldType != typeof(UISHT)))
        {
            f.SetValue(c, Wire(c, f.FieldType));
        }
        return c;
    }

    [Fact]
    public void PauseAndFinishScreensRaiseTheGameEvents()
    {
        var ui = Build();
        var raised = new List<string>();
        System.Action Add(string e) => () => raised.Add(e);
        ui.OnPause += Add("pause");
        ui.OnResume += Add("resume");
        ui.OnRestart += Add("restart");
        ui.OnQuit += Add("quit");
        ui.OnMusicVolumeChanged += v => raised.Add("music " + v);
        ui.OnFinishQuit += Add("map");
        var p = ui.pauseScreen;
        void Pause() => ui.ShowPauseScreen(null, new LevelDefinition(), 0.5f, 0.5f, true, false);

        Click(ui.pauseButton);
        Pause();
        p.sliderMusic.value = 1f;
        Click(p.buttonResume);
        Pause();
        Click(p.buttonPrimary);
        Pause();
        Click(p.buttonSecondary);
        ui.ShowFinishScreen(new RunFinishInfo(), new LevelDefinition());
        Click(ui.finishScreen.mapButton);
        Assert.Equal(new[] { "pause", "music 1", "resume", "restart", "quit", "map" }, raised);
    }
}
