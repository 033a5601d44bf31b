/*
 * Plays the whole game through its UI against a local backend. Each test gets a fresh server and a
 * fresh GameMain, finds active objects by name, invokes their buttons, steers by tilt through
 * Engine.SetAcceleration, and checks screens, saved progress and the requests the backend logged.
 * Play opens a level with three clicks, Roll tilts until the finish screen appears, FinishLevel1
 * joins the two, and Uploads waits for the backend. Relaunch restarts on the same saved data.
 */
using System.Linq;
using System.Threading;
using Backend;
using Gyro;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests;

/// <summary>
/// The game from its start, played by clicks and tilt.
/// </summary>
public class GameMainTests : WorldTest
{
    /// <summary>
    /// xUnit builds a new instance for every test, so each test gets its own server; the field
    /// initializer runs before the constructor, which needs the server's url.
    /// </summary>
    private readonly BackendServer backend = BackendServer.Start();
    private readonly GameMain game;

    public GameMainTests()
    {
        BackendConfig.urlBase = backend.url;
        GameConfig.INPUT_TYPE = 1;
        game = new GameObject("Main").AddComponent<GameMain>();
        // 60 frames let start-up reach the map; the first test checks that the splash and the
        // transition are gone by then.
        Frames(60);
    }

    public override void Dispose()
    {
        try
        {
            // Leaving a level takes its listeners off the game's static events.
            if (game.stateMachine.CurrentState is StateGame)
            {
                game.stateMachine.ChangeState(typeof(StateMenu));
            }
            // This check comes after the state change, so exceptions thrown while leaving the
            // level also fail the test; the finally block still stops the server if the check
            // fails.
            Assert.Empty(Engine.exceptions);
        }
        finally
        {
            backend.Dispose();
            base.Dispose();
        }
    }

    private static void Frames(int n) => Engine.Run(n);

    /// <summary>
    /// Quits, then starts the game again on the same saved data.
    /// </summary>
    private static GameMain Relaunch()
    {
        // The quit is sent before the reset, while the game's objects still exist to receive it.
        Engine.SendApplicationQuit();
        Engine.Reset();
        GameMain again = new GameObject("Main").AddComponent<GameMain>();
        Frames(60);
        return again;
    }

    private static void Press(params KeyCode[] keys)
    {
        // The keys go down together for one step and up on the next, so a combination such as
        // Shift+V is seen held in the same frame.
        System.Array.ForEach(keys, key => Engine.SetKey(key, true));
        Engine.Step();
        System.Array.ForEach(keys, key => Engine.SetKey(key, false));
        Engine.Step();
    }

    /// <summary>
    /// Active objects only.
    /// </summary>
    private static GameObject Find(string name) => Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).FirstOrDefault(go => go.name == name);

    private static void Click(string name)
    {
        Button button = Find(name)?.GetComponent<Button>();
        // The name is the failure message, so a missing or disabled button names itself;
        // onClick.Invoke then calls the listeners directly, and 20 frames let the UI react.
        Assert.True(button != null && button.IsInteractable(), name);
        button.onClick.Invoke();
        Frames(20);
    }

    private static string Text(string parent, string label) => Find(parent).GetComponentsInChildren<TMP_Text>().First(t => t.name == label).text;

    /// <summary>
    /// The state alone is not enough: the map screen must also be up.
    /// </summary>
    private bool InMenu => game.stateMachine.CurrentState is StateMenu && Find("MapScreen") != null;

    private void Play(int level)
    {
        Click("Level" + level);
        Click("PlayButton");
        Click("SelectButton");
        Frames(40);
        // Level 1 must show the help window, and it is closed here because the sphere stays still
        // while it is open.
        if (level == 1)
        {
            Assert.NotNull(Find("HelpGameplayWindow"));
            Click("HelpCloseButton");
        }
    }

    private static void Roll(int frames)
    {
        // An upward acceleration tilts the sphere forward, toward larger z; the loop stops early
        // at the finish screen, and the tilt is cleared so later frames do not keep rolling.
        Engine.SetAcceleration(Vector3.up);
        for (int i = 0; i < frames && Find("FinishScreen") == null; i++)
        {
            Engine.Step();
        }
        Engine.SetAcceleration(Vector3.zero);
    }

    private void FinishLevel1()
    {
        Play(1);
        Roll(900);
        // 900 frames cap the roll, and 40 more give the finish screen time to appear if the cap
        // was reached first.
        Frames(40);
        Assert.NotNull(Find("FinishScreen"));
    }

    /// <summary>
    /// The uploads the backend received, waited for a moment.
    /// </summary>
    private string[] Uploads(int count)
    {
        // SpinUntil polls for up to 5000 ms until enough requests are logged; its false result on
        // timeout is ignored, and whatever arrived is returned for the asserts to judge.
        SpinWait.SpinUntil(() => backend.Requests.Count >= count, 5000);
        return backend.Requests.ToArray();
    }

    [Fact]
    public void StartGoesToTheMapWithTheSplashGone()
    {
        Assert.Null(Find("Splash"));
        Assert.Null(Find("TransitionScreen"));
        Assert.True(InMenu);
        Assert.Equal(GameSessionStatus.Map, SessionManager.CurrentSessionStatus);
        Assert.Equal("First Roll", Text("Level1", "Label"));
        // Level 2 is labelled locked until level 1 is finished, as the finish test checks at its
        // end.
        Assert.Equal("Crumbling Bridge\n(locked)", Text("Level2", "Label"));
        Assert.Null(Find("UnlockedArenaWindow"));
        Assert.Null(GameObject.Find("StandAloneGyropSphere"));
    }

    [Fact]
    public void ALockedLevelShowsTheLockedWindow()
    {
        Click("Level3");
        Assert.Equal("To open this level, finish Level 2 and have 3 stars.", Text("LockedLevelWindow", "Message"));
        Click("LockedOkButton");
        Assert.Null(Find("LockedLevelWindow"));
        Assert.Null(Find("LevelDetailsWindow"));
        Assert.True(InMenu);
    }

    [Fact]
    public void SettingsChangeVolumesAndThePlayerName()
    {
        Click("SettingsButton");
        Find("SoundSlider").GetComponent<Slider>().value = 0.55f;
        Click("MusicButton");
        Find("PlayerNameInput").GetComponent<TMP_InputField>().text = "Bob";
        Click("SaveButton");
        Click("SettingsCloseButton");
        Assert.Null(Find("SettingsWindow"));

        var sound = Object.FindObjectOfType<SoundController>();
        // A slider value of 0.55 gives a sound volume of 0.5 while the slider itself keeps 0.55,
        // and the music button brings music to 0.
        Assert.Equal(0.5f, sound.SoundVolume, 3);
        Assert.Equal(0f, sound.MusicVolume, 3);
        Click("SettingsButton");
        Assert.Equal("Bob", Find("PlayerNameInput").GetComponent<TMP_InputField>().text);
        Assert.Equal(0.55f, Find("SoundSlider").GetComponent<Slider>().value, 3);

        // The volumes must survive a relaunch on the same saved data.
        sound = Relaunch().shared.soundController;
        Assert.Equal(0.5f, sound.SoundVolume, 3);
        Assert.Equal(0f, sound.MusicVolume, 3);
    }

    [Fact]
    public void ChooseASphereAndPlayLevel1ToTheFinish()
    {
        Click("Level1");
        Assert.Equal(GameSessionStatus.LevelInfo, SessionManager.CurrentSessionStatus);
        Assert.Equal("--:--", Text("LevelDetailsWindow", "BestTime"));
        // With no race finished yet there is no fastest race to watch.
        Assert.False(Find("WatchButton").GetComponent<Button>().interactable);
        Click("PlayButton");
        Assert.Equal(GameSessionStatus.SelectSphere, SessionManager.CurrentSessionStatus);
        Click("SelectButton");
        Frames(40);
        Assert.NotNull(Find("HelpGameplayWindow"));
        Roll(60);
        Assert.Equal(0f, game.shared.gameplay.GetSphereSpeed());
        Click("HelpCloseButton");
        Roll(900);
        Frames(40);

        string time = Text("FinishScreen", "Time");
        Assert.Equal(GameCommon.FormatGameTime(game.shared.economy.GetUserLevelDetails(1).bestTime), time);
        Assert.Equal(time, Text("FinishScreen", "BestTime"));
        Assert.NotNull(Find("NewBest"));
        Assert.Equal(3, Find("FinishScreen").GetComponentInChildren<StarsDisplay>().stars.Count(s => s.activeSelf));
        Assert.True(GameRecordsHandler.LoadGameRecord(1).isValid);
        // Upload status codes in these tests: 0 after a finish, 1 after quitting from pause, 2
        // when the app goes to the background mid-run.
        Assert.Contains(Uploads(1), r => r.StartsWith("/api/saverace ") && r.Contains("\"levelID\":1") && r.Contains("\"status\":0"));
        Click("MapButton");
        Frames(20);
        Assert.True(InMenu);
        Assert.Equal("Crumbling Bridge", Text("Level2", "Label"));
    }

    [Fact]
    public void ADPadSelectedByTheHostRollsLevel1ToTheFinish()
    {
        Play(1);
        game.shared.gameplay.SetInputType(2);
        Engine.SetAxis("Vertical", 1);
        Frames(400);
        Assert.NotNull(Find("FinishScreen"));
    }

    [Fact]
    public void FallingOffRespawnsAtTheLastSpawnpointAndCountsADeath()
    {
        Play(1);
        GyroTarget sphere = game.shared.gameplay.GetGyroTarget();
        Engine.SetAcceleration(Vector3.up);
        // Roll forward to z 18, then tilt right off the side; each loop has a frame cap, so a
        // missed condition fails the asserts instead of hanging.
        for (int i = 0; i < 300 && sphere.position.z < 18; i++)
        {
            Engine.Step();
        }
        Engine.SetAcceleration(Vector3.right);
        for (int i = 0; i < 400 && game.shared.economy.GetDeathCount() == 0; i++)
        {
            Engine.Step();
        }
        Engine.SetAcceleration(Vector3.zero);
        Frames(60);
        Assert.Equal(1, game.shared.economy.GetDeathCount());
        // The fall brings the sphere back to the spawnpoint at z 16, the last one passed before z
        // 18.
        Assert.True((sphere.position - new Vector3(0, 0.5f, 16)).magnitude < 0.1f);

        // The respawn button counts only once the sphere moves again.
        Click("RespawnButton");
        Assert.Equal(1, game.shared.economy.GetDeathCount());
        Roll(30);
        Click("RespawnButton");
        Assert.Equal(2, game.shared.economy.GetDeathCount());
        Frames(40);
        Assert.True((sphere.position - new Vector3(0, 0.5f, 16)).magnitude < 0.1f);

        // Past the V2 checkpoint at z 38, which is a spawnpoint, a shove off the side: the fall
        // respawns there.
        Engine.SetAcceleration(Vector3.up);
        for (int i = 0; i < 300 && sphere.position.z < 38.5f; i++)
        {
            Engine.Step();
        }
        // A velocity of 10 along x shoves the sphere sideways at once instead of waiting on a
        // tilt.
        sphere.GetComponent<Rigidbody>().velocity = Vector3.right * 10;
        for (int i = 0; i < 400 && game.shared.economy.GetDeathCount() == 2; i++)
        {
            Engine.Step();
        }
        Engine.SetAcceleration(Vector3.zero);
        Frames(60);
        Assert.Equal(3, game.shared.economy.GetDeathCount());
        Assert.True((sphere.position - new Vector3(0, 0.5f, 38)).magnitude < 0.1f);
    }

    [Fact]
    public void PauseResumeRestartAndQuitFromPause()
    {
        Play(1);
        Roll(60);
        Click("PauseButton");
        // A paused game runs at timeScale 0, and the music slider follows the same mapping of 0.55
        // to 0.5 as the sound slider in settings.
        Assert.Equal(0f, Time.timeScale);
        Find("MusicSlider").GetComponent<Slider>().value = 0.55f;
        Assert.Equal(0.5f, game.shared.soundController.MusicVolume, 3);
        string paused = Text("GameTime", "Time");
        Frames(30);
        Assert.Equal(paused, Text("GameTime", "Time"));
        Click("ResumeButton");
        Assert.NotEqual(paused, Text("GameTime", "Time"));

        Click("PauseButton");
        Click("RestartButton");
        Assert.Null(Find("PauseScreen"));
        // Restart clears the time shown and puts the sphere back near z 0 without leaving the
        // level.
        Assert.Equal(GameCommon.FormatGameTime(0, true), Text("GameTime", "Time"));
        Assert.True(game.shared.gameplay.GetGyroTarget().position.z < 0.1f);

        Roll(60);
        // Exactly one source must hold a clip whose name starts with Roll, and it must be playing
        // while the sphere rolls.
        Assert.True(Object.FindObjectsOfType<AudioSource>().Single(s => s.clip != null && s.clip.name.StartsWith("Roll")).isPlaying);
        Click("PauseButton");
        Click("QuitButton");
        Frames(20);
        Assert.True(InMenu);
        Assert.Equal(1f, Time.timeScale);
        Assert.Contains(Uploads(1), r => r.Contains("\"status\":1"));
    }

    [Fact]
    public void GoingToTheBackgroundMidRunPausesAndUploads()
    {
        Play(1);
        Roll(60);
        // Going to the background opens the pause screen by itself; resuming still needs the
        // button.
        Engine.SendApplicationPause(true);
        Frames(5);
        Assert.NotNull(Find("PauseScreen"));
        Assert.Equal(0f, Time.timeScale);
        Assert.Contains(Uploads(1), r => r.Contains("\"status\":2"));
        Engine.SendApplicationPause(false);
        Click("ResumeButton");
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void ShiftVSwitchesTheCameraModeAndVAloneDoesNot()
    {
        Play(1);
        Press(KeyCode.LeftShift, KeyCode.V);
        Roll(30);
        // V without Shift must not switch back: in the switched mode the sphere stays still under
        // tilt, so a speed of 0 after this roll shows that nothing changed.
        Press(KeyCode.V);
        Roll(30);
        Assert.Equal(0f, game.shared.gameplay.GetSphereSpeed());
        Press(KeyCode.LeftShift, KeyCode.V);
        Roll(30);
        Assert.True(game.shared.gameplay.GetSphereSpeed() > 1);
    }

    [Fact]
    public void SessionStatusAndPlayTimeAcrossPausesAndLaunches()
    {
        Click("Level1");
        Engine.SendApplicationPause(true);
        Frames(60);
        Engine.SendApplicationPause(false);
        Frames(60);
        Assert.Equal(GameSessionStatus.LevelInfo, SessionManager.CurrentSessionStatus);
        // The second in the background is not play time.
        float played = Time.time - 1f;
        Assert.Equal(played, SessionManager.TotalPlayTime, 2);

        Relaunch();
        Engine.SendApplicationPause(true);
        // The new launch's time adds to the saved total, with Time.time restarted by the reset.
        Assert.Equal(played + Time.time, SessionManager.TotalPlayTime, 2);
    }

    [Fact]
    public void FinishThenPlayAgainThenMap()
    {
        FinishLevel1();
        Click("PlayAgainButton");
        Assert.Null(Find("FinishScreen"));
        // Playing again skips the help window, and each finish sends its own upload, two in all.
        Assert.Null(Find("HelpGameplayWindow"));
        Roll(900);
        Frames(40);
        Assert.NotNull(Find("FinishScreen"));
        Assert.Equal(2, Uploads(2).Length);
        Click("MapButton");
        Frames(20);
        Assert.True(InMenu);
    }

    [Fact]
    public void TheSphereWindowPlaysTheUnlockOfANewSphere()
    {
        FinishLevel1();
        Click("MapButton");
        Click("Level2");
        Click("PlayButton");
        var carousel = Object.FindObjectOfType<Carousel>();
        // Item 1 is the sphere unlocked by finishing level 1; the window opens on slot 0 with that
        // item tinted, then within 120 frames turns to it, shows it white and fades out its lock.
        var item = (SelectCurrentSphereCarouselItem)carousel.GetItem(1);
        Assert.Equal(0, carousel.GetIndex());
        Assert.NotEqual(Color.white, item.sphereImage.color);
        Frames(120);
        Assert.Equal(1, carousel.GetIndex());
        Assert.Equal(Color.white, item.sphereImage.color);
        Assert.Equal(0f, item.lockImage.color.a);
        Click("SelectButton");
        Frames(40);
        Assert.Equal(1, game.shared.economy.GetSessionSphereIndex());

        // Sphere 1, then sphere 2 again: the next opening plays no unlock.
        void Reopen()
        {
            Click("PauseButton");
            Click("QuitButton");
            Click("Level2");
            Click("PlayButton");
        }
        foreach (string button in new[] { "LeftButton", "RightButton" })
        {
            Reopen();
            Click(button);
            Click("SelectButton");
            Frames(40);
        }
        Reopen();
        Assert.Equal(Color.white, item.sphereImage.color);
    }

    [Fact]
    public void WatchTheFastestRaceAndLeaveByButtonAndByItsEnd()
    {
        FinishLevel1();
        Click("MapButton");
        Click("Level1");
        Click("WatchButton");
        Frames(40);
        Assert.NotNull(Find("WatchExitButton"));
        Assert.Null(Find("PauseButton"));
        Click("WatchExitButton");
        Frames(20);
        Assert.True(InMenu);

        Click("Level1");
        Click("WatchButton");
        // Left alone, the replay ends by itself within 400 frames and returns to the map; watching
        // sends no upload, so only the finish's one is logged.
        Frames(400);
        Assert.True(InMenu);
        Assert.Single(Uploads(1));
    }

    [Fact]
    public void APvpObjectiveWithARecordFilePlaysItsGhost()
    {
        FinishLevel1();
        // The player's own level 1 record is saved under the name that the PVP data points to.
        GameRecordsHandler.SaveToFile(GameRecordsHandler.LoadGameRecord(1), "opponent");
        Click("MapButton");
        var objective = new GameObjective();
        objective.Set(MissionTypes.PVP, new PVPData { gameRecordName = "opponent", opponentModel = GyroSphereModels.Hornet });
        Assert.Equal(StartSessionStatus.SUCCESS, game.shared.economy.StartSession(1, objective, 0));
        // The session is started in code and the game state is entered behind a transition screen,
        // skipping the level windows.
        game.shared.UI.ShowTransitionScreen(0.2f, () =>
        {
            game.shared.menuUI.GoToEmpty();
            game.stateMachine.ChangeState(typeof(StateGame));
        });
        Frames(60);
        Roll(60);
        // The ghost is the one sphere controller that is not the player's; it must carry the
        // Hornet's name and must have moved past z 2.
        var ghost = Object.FindObjectsOfType<VisualSphereGameController>().Single(c => c != game.shared.gameplay.GetVisualSphereGameController());
        Assert.Equal(GyroSphereDetails.GetName(GyroSphereModels.Hornet), ghost.name);
        Assert.True(ghost.transform.position.z > 2f);
    }

    [Fact]
    public void ANewArenaShowsItsNotice()
    {
        FinishLevel1();
        Click("MapButton");
        Assert.Equal("Arena 2", Text("UnlockedArenaWindow", "Arena"));
        Assert.Equal(GameCommon.GetEnvironmentFullName(2), Text("UnlockedArenaWindow", "ArenaName"));
        Click("ArenaOkButton");
        Assert.Null(Find("UnlockedArenaWindow"));

        Play(2);
        Click("PauseButton");
        Click("QuitButton");
        Assert.True(InMenu);
        // The arena notice is shown only once, so coming back to the map later shows nothing.
        Assert.Null(Find("UnlockedArenaWindow"));
    }
}
