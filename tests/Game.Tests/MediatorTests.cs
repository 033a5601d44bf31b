/*
 * Runs a full finish through MediatorGameFinish against a local backend server, using real
 * Economy, Gameplay, level, recorder and a GameUI wired by reflection. Three runs of increasing
 * length show that only the first keeps a new best and its record. Every finish uploads the race,
 * and the third, made after a level reset, uploads a different status.
 */
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using Backend;
using Gyro;
using Gyro.AnalyticsEvent;
using UnityEngine;
using Xunit;

namespace Game.Tests;

public class MediatorTests : WorldTest
{
    /// <summary>
    /// The canvas stays inactive until wiring is done and the pause and finish screens are hidden,
    /// so the components wake up with their fields already set.
    /// </summary>
    private static GameUI BuildGameUI()
    {
        var canvas = UiScene.InactiveCanvas();
        // Each component field of a Gyro widget gets a child, as a scene wires it.
        var ui = (GameUI)Wire(canvas, typeof(GameUI));
        ui.finishScreen.starsDisplay.stars = new GameObject[0];
        ui.pauseScreen.gameObject.SetActive(false);
        ui.finishScreen.gameObject.SetActive(false);
        canvas.gameObject.SetActive(true);
        return ui;
    }

    /// <summary>
    /// Each public Component-typed field of a Gyro type, except UISHT, gets a child object named
    /// after the field's type, and wiring recurses into that new component. Types outside Gyro get
    /// no children.
    /// </summary>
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
    public void AFinishKeepsANewBestRecordUploadsTheRaceAndShowsTheFinishScreen()
    {
        using var server = BackendServer.Start();
        BackendConfig.urlBase = server.url;
        var log = new ConcurrentQueue<string>();
        Debug.logged += log.Enqueue;
        var economy = new Economy();
        economy.Init(default);
        economy.StartSession(1, new GameObjective(), 0);
        var gameplay = GameplayScene.Play();
        var level = ResourceHandler.LoadLevel(1, 1);
        level.Init();
        level.SetAllCheckpointsActivated();
        var recorder = GameRecorder.Init();
        recorder.SetGyroTarget(gameplay.mainGyroTarget);
        var ui = BuildGameUI();
        var shared = new SharedData { economy = economy, gameplay = gameplay, level = level, gameRecorder = recorder, gameUI = ui, fastestRaceManager = new FastestRaceManager(), analyticsController = new AnalyticsController() };
        string record = null;
        for (int run = 0; run < 3; run++)
        {
            recorder.StartRecording();
            economy.StartRun(null);
            // The runs last 30, 40 and 50 steps, so only the first sets the best time.
            Engine.Run(30 + run * 10);
            if (run == 2)
            {
                // Resetting before the third finish leaves its checkpoints inactive, which shows
                // up as status 3 in its upload.
                level.ResetLevel();
            }
            new MediatorGameFinish(shared);
            // Only the first run's record is kept, as it is the one expected to be saved as best.
            record ??= recorder.GetGameRecord().Encode();
            // The upload answers on another thread, so this waits up to 5 s for one more "ok"
            // answer per run.
            Assert.True(SpinWait.SpinUntil(() => log.Count(l => l == "Upload answered: {\"ok\":true}") > run, 5000));
            Engine.Run(70);
            Assert.Equal(GameSessionStatus.FinishScreen, SessionManager.CurrentSessionStatus);
            // Only the first run shows the new-best label.
            Assert.Equal(run == 0, ui.finishScreen.newBestLabel.gameObject.activeSelf);
            UiScene.Click(ui.finishScreen.playAgainButton);
        }
        Debug.logged -= log.Enqueue;
        int time = economy.GetUserLevelDetails(1).bestTime;
        Assert.Equal(record, GameRecordsHandler.LoadGameRecord(1).Encode());
        Assert.Equal(time, shared.fastestRaceManager.GetFastestRace(1, 1).gameTime);
        Assert.Equal(1, economy.GetSelectedSphereSlotIndex());
        // The first request carries the level, player name, best time, zero deaths, status 0 and
        // the encoded record.
        Assert.Equal($"/api/saverace {{\"levelID\":1,\"playerName\":\"{economy.GetPlayerName()}\",\"gameTime\":{time},\"deaths\":0,\"status\":0,\"record\":\"{record}\"}}", server.Requests[0]);
        Assert.Contains("\"status\":3", server.Requests[2]);
    }
}
