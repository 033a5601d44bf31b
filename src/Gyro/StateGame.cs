/*
 * Runs one play session of a level as a state, from loading to quitting back to the menu. Enter
 * loads the economy's session level, prepares it for the session's mission type and, for PVP, PVP
 * challenge and watch-recording missions, gives a game record to the record player; most setup
 * then waits for the level's OnLoaded event. Level_OnLoaded sets up the sphere, camera, UI and
 * sound, subscribes all gameplay, UI, app-lifecycle and record-player handlers, calls Reset and
 * fades in; after the fade, Start makes the level live, while watch mode starts playback at once
 * through StartWatchRecording. A run begins only when the sphere first starts moving, and the
 * shared runInProgress flag then decides whether deaths respawn, whether the finish counts,
 * whether pausing also pauses recording, and whether Update refreshes the time. Quit finishes the
 * economy session and switches to StateMenu behind a transition, and Exit unsubscribes everything
 * and tears down level, gameplay and UI.
 */
using UnityEngine;
using System;
using UnityEngine.Advertisements;
using Gyro.AnalyticsEvent;
using GyroV1;

namespace Gyro
{
    /// <summary>
    /// Extends BaseState, calling base.Enter and base.Update before its own work and base.Exit
    /// after its own teardown; Quit leaves it by asking the state machine for StateMenu.
    /// </summary>
    public class StateGame : BaseState
    {
        //Level.
        private ILevel level;
        /// <summary>
        /// True from the sphere's start event until its next death or a new Start; GameUI_OnRespawn
        /// ignores the respawn button while it is false.
        /// </summary>
        private bool sphereStarted;

        //Run.
        private float runCollectedCount;
        /// <summary>
        /// Turned on by StartRun or StartWatchRecording and off by Reset, Quit or the finish; while
        /// on, Update shows the time, deaths respawn rather than deactivate gameplay, and Pause
        /// also pauses the recorder and record player.
        /// </summary>
        private bool runInProgress;
        /// <summary>
        /// Set when the finish is reached so GameUI_OnPause will not open the pause screen over the
        /// finish UI; cleared by Reset.
        /// </summary>
        private bool finishReached;
        /// <summary>
        /// -1 before a run, 0 once StartRun runs, then the number of the last spawnpoint reached,
        /// and 100 after the finish; it is only passed to analytics.
        /// </summary>
        private int currentSpawnpointNumber = -1;
        /// <summary>
        /// Kept across Reset on purpose so StartRun can tell how the run began; Enter sets menu and
        /// the two restart handlers overwrite it.
        /// </summary>
        private RunStartSource runStartSource;
        /// <summary>
        /// Number of the last checkpoint reached, shown in the checkpoint label.
        /// </summary>
        private int currentCheckpointNumber;
        /// <summary>
        /// Deaths since the last spawnpoint; logged with each spawnpoint or finish event, zeroed
        /// after a spawnpoint is logged and in Reset.
        /// </summary>
        private int currentSpawnpointDeaths;
        private bool[] collectedCheckpoints;

        //Gameplay
        private VisualSphereView currentSphereView;
        /// <summary>
        /// Camera target returned by the record player when watching a recording; stays null for
        /// other missions and is passed to EnableCamera in Level_OnLoaded.
        /// </summary>
        private GyroTarget customGyroTarget;

        //Watch recording
        private bool watchingRecord;
        /// <summary>
        /// Recorded game time of the fastest race being watched; Update compares it with the
        /// current game time to leave before the replay ends.
        /// </summary>
        private float watchRecordGameTime;
        /// <summary>
        /// Set by GameUI_OnRespawn just before it calls Gameplay_OnSphereDeath, so the respawn
        /// analytics event can tell a button respawn from a real death; cleared after logging and
        /// in Reset.
        /// </summary>
        private bool userUsedUIRespawnButton;

        /// <summary>
        /// How the current run was started; only menu and restartFinish lead StartRun to log a
        /// level start.
        /// </summary>
        private enum RunStartSource
        {
            menu,
            restartPause,
            restartFinish,
        }

        //Constructor.
        public StateGame(StateMachine stateMachine, SharedData shared) : base(stateMachine, shared) { }

        /// <summary>
        /// These accessors read shared on every use, so they always return whatever the shared data
        /// holds at that moment.
        /// </summary>
        private IGameplay gameplay
        {
            get { return shared.gameplay; }
        }
        
        private GameUI gameUI
        {
            get { return shared.gameUI; }
        }
        
        private IEconomy economy
        {
            get { return shared.economy; }
        }

        /// <summary>
        /// Does the first half of entering: clears run state, loads the session's level and, if
        /// loading returns a level, prepares it and calls Init; the rest of the setup waits for the
        /// level's OnLoaded event. If LoadLevel returns null, only the background music changes and
        /// no handlers are attached.
        /// </summary>
        public override void Enter()
        {
            base.Enter();

            //This was fixed in the state menu but was not passing for the watch recording state don't know why
            if (shared.sphereManager.GetViewByIndex(shared.economy.GetSelectedSphereSlotIndex()) == null)
            {
                // Creates a view for the selected sphere slot when none exists, so that a view is
                // present before the level loads; Level_OnLoaded fetches a view by slot index and
                // hands it to gameplay.
                var selectedSphereData = shared.economy.GetSelectedSphereData();
                shared.sphereManager.AddSphereView(selectedSphereData, shared.economy.GetSlotInfo(selectedSphereData));
            }

            // Clears run state before loading, so Update and any handler see a fresh run; Reset
            // repeats most of this, but only after the level has loaded.
            runCollectedCount = 0;
            runInProgress = false;
            finishReached = false;
            runStartSource = RunStartSource.menu;
            currentSpawnpointNumber = -1;
            currentCheckpointNumber = 0;
            currentSpawnpointDeaths = 0;
            customGyroTarget = null;
            watchingRecord = false;

            //Get level settings from data.
            LevelDefinition levelInfo = economy.GetLevelSettings(economy.GetSessionLevelID());
            GameObjective gameObjective = economy.GetSessionGameObjective();

            //Load the level.
            level = ResourceHandler.LoadLevel(levelInfo.levelID, levelInfo.levelVersion);
            // The level is handed to the shared data first; Level_OnLoaded later detaches its
            // OnLoaded handler through shared.level rather than this field.
            if (level != null)
            {
                shared.SetLevel(level);

                //Set environment.
                level.SetEnvironment(levelInfo.environment);

                // Collectable groups or checkpoints are set for the mission before Init is called.
                SetupLevelForGameObjective(level, gameObjective);

                // The opponent's run is loaded from a file and given to the record player with the
                // opponent's sphere model and its speed, handling and energy levels turned into
                // visual wheel, body and core levels; the returned target is dropped, so
                // customGyroTarget stays null.
                if (gameObjective.missionType == MissionTypes.PVP)
                {
                    PVPData pvpData = (PVPData)gameObjective.data;
                    string gameRecordName = pvpData.gameRecordName;

                    GyroSphereModels sphereModel = pvpData.opponentModel;
                    int topSpeedLevel = GameCommon.GetVisualWheelLevel(pvpData.opponentTopSpeedLevel);
                    int handlingLevel = GameCommon.GetVisualBodyLevel(pvpData.opponentHandlingLevel);
                    int energyLevel = GameCommon.GetVisualCoreLevel(pvpData.opponentEnergyLevel);

                    GameRecord gameRecord = GameRecordsHandler.LoadFromFile(gameRecordName);
                    shared.gameRecordPlayer.LoadGameRecord(gameRecord, true, sphereModel, topSpeedLevel, handlingLevel, energyLevel, string.Empty);
                }
                else if (gameObjective.missionType == MissionTypes.PVPChallenge)
                {
                    // Same loading as the PVP branch, reading the fields from PvpChallengeData
                    // instead.
                    PvpChallengeData pvpData = (PvpChallengeData)gameObjective.data;
                    string gameRecordName = pvpData.gameRecordName;

                    GyroSphereModels sphereModel = pvpData.opponentModel;
                    int topSpeedLevel = GameCommon.GetVisualWheelLevel(pvpData.opponentTopSpeedLevel);
                    int handlingLevel = GameCommon.GetVisualBodyLevel(pvpData.opponentHandlingLevel);
                    int energyLevel = GameCommon.GetVisualCoreLevel(pvpData.opponentEnergyLevel);

                    GameRecord gameRecord = GameRecordsHandler.LoadFromFile(gameRecordName);
                    shared.gameRecordPlayer.LoadGameRecord(gameRecord, true, sphereModel, topSpeedLevel, handlingLevel, energyLevel, string.Empty);
                }
                else if (gameObjective.missionType == MissionTypes.watchRecording)
                {
                    // Watch mode takes the record, sphere model and player name from the level's
                    // fastest race; the returned target becomes the camera target, and the race's
                    // game time decides when Update leaves.
                    FastestRace fastestRace = shared.fastestRaceManager.GetFastestRace(levelInfo.levelID, levelInfo.levelVersion);
                    GameRecord gameRecord = fastestRace.GetGameRecord();

                    customGyroTarget = shared.gameRecordPlayer.LoadGameRecord(gameRecord, true, fastestRace.sphereModel, 5, 5, 5, fastestRace.playerName);
                    watchRecordGameTime = fastestRace.gameTime;
                    watchingRecord = true;
                }
                
                // The handlers are attached before Init so that events Init itself raises are
                // still received; both are detached again at the start of Level_OnLoaded.
                level.OnSoundEmitterCreated += Level_OnSoundEmitterCreated;
                level.OnLoaded += Level_OnLoaded;
                level.Init();
            }

            // Gameplay music is set even when the level failed to load.
            shared.soundController.SetBackgroundMusicState(BackgroundMusicState.Gameplay);
        }

        /// <summary>
        /// Each frame, while a run is in progress, refreshes the shown run time and, when watching
        /// a recording, leaves once the recorded time minus the current game time drops to 300 or
        /// below.
        /// </summary>
        public override void Update()
        {
            base.Update();

            if (runInProgress)
            {
                UpdateUITime();
                // Example: a recorded time of 5000 and a game time of 4700 leave a difference of
                // 300, so the exit starts; watchingRecord is cleared at once so only one
                // transition starts, and the exit button is disabled so it cannot call Quit a
                // second time.
                if (watchingRecord && watchRecordGameTime - economy.GetGameTime() <= 300)
                {
                    gameUI.watchExitButton.SetInteractable(false);
                    watchingRecord = false;
                    shared.UI.ShowTransitionScreen(0.25f, Quit, false);
                }
            }
        }

        /// <summary>
        /// Listeners come off first so no gameplay or UI event reaches this state while records,
        /// level and components are unloaded; base.Exit runs last.
        /// </summary>
        public override void Exit()
        {
            SetActiveListeners(false);
            shared.gameRecordPlayer.UnloadGameRecords();

            //Unload level.
            shared.soundController.ExitLevel();
            // If LoadLevel returned null in Enter, there is no level to destroy.
            if (level != null)
            {
                level.Destroy();
            }

            //Unload components.
            gameplay.FinishGame();
            gameplay.Deactivate();
            gameUI.Deactivate();
            base.Exit();
        }

        /// <summary>
        /// Second half of entering, run once the level has finished loading: detaches the load
        /// handlers, applies the session sphere's visual and physical stats, enables the camera,
        /// subscribes all listeners, starts the UI session, resets the run and fades the transition
        /// screen out.
        /// </summary>
        private void Level_OnLoaded()
        {
            level.OnSoundEmitterCreated -= Level_OnSoundEmitterCreated;
            shared.level.OnLoaded -= Level_OnLoaded;

            GameObjective gameObjective = economy.GetSessionGameObjective();
            LevelDefinition levelInfo = economy.GetLevelSettings(economy.GetSessionLevelID());
            GyroSphereData sphereData = economy.GetUserSphere(economy.GetSessionSphereIndex());
            SlotInfoVO slotInfo = economy.GetSlotInfo(sphereData);  

            // The view is looked up by the session sphere's slot index; Quit later returns this
            // same view to the sphere manager.
            currentSphereView = shared.sphereManager.GetViewByIndex(sphereData.slotIndex);
                       
            //Set sphere settings.
            gameplay.SetVisualSphereView(currentSphereView, slotInfo.visualInfo.tireLevel, slotInfo.visualInfo.bodyLevel, slotInfo.visualInfo.coreLevel);

            gameplay.SetMaxTopSpeed(slotInfo.physicalInfo.maxTopSpeed);
            gameplay.SetTopSpeed(slotInfo.physicalInfo.topSpeed);
            gameplay.SetHandling(slotInfo.physicalInfo.handling);

            // A null customGyroTarget is passed for every mission except watch mode.
            gameplay.EnableCamera(true, customGyroTarget);

            //Set game record's finish point
            shared.gameRecordPlayer.SetFinishPoint(level.GetFinishPoint());

            //Subscribe to events.
            SetActiveListeners(true);

            gameUI.Activate();

            //We need to activate UI because in a tournament session the sign of success needs to be shown, is deactivated in reset
            gameUI.OnSessionStart(
                economy.GetSessionGameObjective(), 
                levelInfo, 
                level.GetCheckpointsState(),
                economy.GetPlayerName(),
                shared.soundController.SoundVolume, 
                shared.soundController.MusicVolume);

            // Watch mode shows the game time and its own exit button instead of the in-game
            // controls; the button is made interactable again because Update disables it when it
            // leaves.
            if (gameObjective.missionType == MissionTypes.watchRecording)
            {
                gameUI.currentGameTimeDisplay.Show(false);
                gameUI.watchExitButton.Show(false);
                gameUI.watchExitButton.SetInteractable(true);
            }
            else
            {
                gameUI.ShowIngameControls();
            }

            // Reset places the sphere at its spawn point and stops the record player before the
            // fade shows the level.
            Reset();

            shared.soundController.PrepareForEnvironment(levelInfo.environment);
            shared.soundController.PrepareForSphere(sphereData);

            shared.soundController.EnterLevel();
            shared.soundController.SetTopSpeed(slotInfo.physicalInfo.topSpeed);

            // The fade runs at 0.2 normally and 0.5 when watching; watch playback starts here
            // before the fade, while normal play waits for OnTransitionScreenHidden to call Start.
            float fadeSpeedMultiplier = 0.2f;
            if (gameObjective.missionType == MissionTypes.watchRecording)
            {
                fadeSpeedMultiplier = 0.5f;
                StartWatchRecording();
            }
            else
            {
                shared.analyticsController.AnalyticsOnboarding.LogAction(OnboardingActionType.LevelXLoaded, economy.GetSessionLevelID());
            }

            shared.UI.HideTransitionScreen(fadeSpeedMultiplier, OnTransitionScreenHidden);
        }

        /// <summary>
        /// Runs when the fade-in ends; watch mode has already started, so only normal play goes on
        /// here, showing the tutorial help with Start as its callback when the last unlocked level
        /// ID is 1, and calling Start at once otherwise.
        /// </summary>
        private void OnTransitionScreenHidden()
        {     
            //Check if it's a new user
            if (economy.GetSessionGameObjective().missionType != MissionTypes.watchRecording)
            {
                if (economy.GetLastUnlockedLevelID() == 1)
                {
                    new MediatorShowHelp(shared, MediatorShowHelp.ShowSource.Tutorial, Start);
                }
                else
                {
                    Start();
                }
            }
        }

        private void EnableOrDisableShadows()
        {
        }

        /// <summary>
        /// Returns level and sphere to a pre-run state without reloading: clears run fields and the
        /// economy's run, resets the level, stops sphere animations, sets the camera to game mode,
        /// deactivates gameplay, picks a spawn point and respawns. Gameplay stays deactivated until
        /// Start activates it.
        /// </summary>
        private void Reset()
        {
            GameObjective gameObjective = economy.GetSessionGameObjective();

            //Reset run.
            runCollectedCount = 0;
            runInProgress = false;
            finishReached = false;
            currentSpawnpointNumber = -1;
            currentCheckpointNumber = 0;
            currentSpawnpointDeaths = 0;
            userUsedUIRespawnButton = false;

            economy.ResetRun();
            level.ResetLevel();

            gameplay.GetVisualSphereGameController().StopAnimations();

            gameplay.ActivateCamera(true);
            shared.gameplay.SetCameraMode(CameraOperator.Mode.game);

            gameplay.Deactivate();

            // When watching, every checkpoint is marked activated and the player's own sphere
            // spawns at -10000 on each axis, far from the origin, while the recording plays.
            if (gameObjective.missionType == MissionTypes.watchRecording)
            {
                level.SetAllCheckpointsActivated();
                SessionManager.SetSessionStatus(GameSessionStatus.WatchRace);

                gameplay.SetSpawnPoint(new OrientedPoint(Vector3.one * -10000, Quaternion.identity));
            }
            else
            {
                SessionManager.SetSessionStatus(GameSessionStatus.InLevel);
                gameplay.SetSpawnPoint(level.GetStartSpawnPoint());
            }

            //Respawn sphere.
            gameplay.Respawn();
            // The record player is stopped on every reset; StartRun or StartWatchRecording starts
            // it again.
            shared.gameRecordPlayer.StopPlaying();
        }

        /// <summary>
        /// Makes the level playable by activating gameplay and input and starting the level, but
        /// does not begin the run; the run, recording and playback begin only when gameplay raises
        /// OnSphereStart. Each call follows a Reset.
        /// </summary>
        private void Start()
        {
            sphereStarted = false;
            gameplay.Activate();
            gameplay.SetInteractable(true);

            level.StartLevel();

            UpdateUITime();
            gameUI.SetRunCheckpointsState(level.GetCheckpointsState());
            gameUI.ShowIngameControls();
        }

        /// <summary>
        /// Pauses or resumes economy timing, gameplay and level together; the recorder and record
        /// player are touched only while a run is in progress, because Reset stops the player and
        /// neither is started before StartRun.
        /// </summary>
        private void Pause(bool state)
        {
            economy.PauseRun(state);

            gameplay.Pause(state);
            level.Pause(state);

            if (runInProgress)
            {
                if (state)
                {
                    shared.gameRecorder.PauseRecording();
                    shared.gameRecordPlayer.PausePlaying();
                }
                else
                {
                    shared.gameRecorder.ContinueRecording();
                    shared.gameRecordPlayer.ContinuePlaying();
                }
            }
        }

        /// <summary>
        /// Begins a run when the sphere first starts: the economy starts counting with the level's
        /// collectable total, recording and opponent playback start one after the other,
        /// runInProgress turns on, and the spawnpoint number moves from -1 to 0.
        /// </summary>
        private void StartRun()
        {
            //Start run in economy.
            economy.StartRun(level.GetCollectablesCount());

            //Start recording and start playing (if any)
            shared.gameRecorder.StartRecording();
            shared.gameRecordPlayer.StartPlaying();

            runInProgress = true;
            currentSpawnpointNumber = 0;
 
            shared.analyticsController.AnalyticsOnboarding.LogAction(OnboardingActionType.LevelXStarted, level.GetId());

            // Pause-menu restarts skip the level-start event; GameUI_OnRestart logs them as
            // restarts instead.
            if (runStartSource == RunStartSource.menu || runStartSource == RunStartSource.restartFinish)
            {
                shared.analyticsController.LogLevelStart(
                    economy.GetSessionLevelID(), 
                    economy.GetUserSphere(economy.GetSessionSphereIndex()), 
                    shared.economy.GetSessionGameObjective().missionType,
                    economy.GetUserLevelDetails(level.GetId()).stars
                );
            }
        }

        /// <summary>
        /// Watch-mode counterpart of Start and StartRun: starts the level and playback and sets
        /// runInProgress, without activating gameplay or recording. Level_OnLoaded calls it after
        /// SetActiveListeners, so GameRecordPlayer_OnStartedPlaying is already attached to start
        /// the economy's run.
        /// </summary>
        private void StartWatchRecording()
        {
            sphereStarted = false;

            level.StartLevel();

            UpdateUITime();

            runInProgress = true;
            shared.gameRecordPlayer.StartPlaying();
            shared.soundController.OnSphereStartMoving();
        }

        /// <summary>
        /// Ends the session: clears runInProgress so Update and deaths stop acting, finishes the
        /// economy session, hides the controls, then fades to a transition screen whose callback
        /// returns the sphere view, switches to StateMenu and opens the map. The mission type is
        /// read before the session is finished.
        /// </summary>
        private void Quit()
        {
            MissionTypes watchedObjective = economy.GetSessionGameObjective().missionType;

            runInProgress = false;
            economy.FinishSession();

            Action callOnFade = delegate
            {
                shared.sphereManager.ReturnSphere(currentSphereView);
                //Return to main menu and start menu music
                stateMachine.ChangeState(typeof(StateMenu), false);
                shared.menuUI.GoToMap();
            };

            gameUI.HideIngameControls();
            if (watchedObjective == MissionTypes.watchRecording)
            {
                gameUI.watchExitButton.Hide(false);
            }

            shared.UI.ShowTransitionScreen(0.2f, callOnFade, false);
        }

        private void UpdateUITime()
        {
            gameUI.SetRunTime(economy.GetGameTime());
        }

        /// <summary>
        /// Attaches or detaches every gameplay, UI, app-lifecycle and record-player handler as one
        /// set; Level_OnLoaded calls it with true and Exit with false, so both branches must name
        /// the same handlers for Exit to remove all of them.
        /// </summary>
        private void SetActiveListeners(bool active)
        {
            if (active)
            {
                //Game listeners.
                gameplay.OnSphereDeath += Gameplay_OnSphereDeath;
                gameplay.OnSphereStart += Gameplay_OnSphereStart;
                gameplay.OnFinishReached += Gameplay_OnFinishReached;
                gameplay.OnCheckpointV2Reached += Gameplay_OnCheckpointV2Reached;
                gameplay.OnCheckpointReached += Gameplay_OnCheckpointReached;
                gameplay.OnSpawnpointReached += Gameplay_OnSpawnpointReached;
                gameplay.OnSphereCollision += Gameplay_OnSphereCollision;

                //UI listeners.
                gameUI.OnPause += GameUI_OnPause;
                gameUI.OnResume += GameUI_OnResume;
                gameUI.OnRespawn += GameUI_OnRespawn;
                gameUI.OnRestart += GameUI_OnRestart;
                gameUI.OnQuit += GameUI_OnQuit;
                gameUI.OnFinishQuit += GameUI_OnFinishQuit;
                gameUI.OnFinishRestart += GameUI_OnFinishRestart;
                gameUI.OnMusicVolumeChanged += GameUI_OnMusicVolumeChanged;
                gameUI.OnSoundVolumeChanged += GameUI_OnSoundVolumeChanged;


                SessionManager.OnApplicationEnteredBackground += SessionManager_OnApplicationEnteredBackground;
                SessionManager.OnApplicationResumed += SessionManager_OnApplicationResumed;

                //Game record player
                gameUI.watchExitButton.AddListener(GameUI_OnWatchExit);
                shared.gameRecordPlayer.OnStartedPlaying += GameRecordPlayer_OnStartedPlaying;
            }
            else
            {
                //Game listeners.
                gameplay.OnSphereDeath -= Gameplay_OnSphereDeath;
                gameplay.OnSphereStart -= Gameplay_OnSphereStart;
                gameplay.OnFinishReached -= Gameplay_OnFinishReached;
                gameplay.OnCheckpointV2Reached -= Gameplay_OnCheckpointV2Reached;
                gameplay.OnCheckpointReached -= Gameplay_OnCheckpointReached;
                gameplay.OnSpawnpointReached -= Gameplay_OnSpawnpointReached;
                gameplay.OnSphereCollision -= Gameplay_OnSphereCollision;

                //UI listeners.
                gameUI.OnPause -= GameUI_OnPause;
                gameUI.OnResume -= GameUI_OnResume;
                gameUI.OnRespawn -= GameUI_OnRespawn;
                gameUI.OnRestart -= GameUI_OnRestart;
                gameUI.OnQuit -= GameUI_OnQuit;
                gameUI.OnFinishQuit -= GameUI_OnFinishQuit;
                gameUI.OnFinishRestart -= GameUI_OnFinishRestart;
                gameUI.OnMusicVolumeChanged -= GameUI_OnMusicVolumeChanged;
                gameUI.OnSoundVolumeChanged -= GameUI_OnSoundVolumeChanged;

                SessionManager.OnApplicationEnteredBackground -= SessionManager_OnApplicationEnteredBackground;
                SessionManager.OnApplicationResumed -= SessionManager_OnApplicationResumed;

                //Game record player
                gameUI.watchExitButton.RemoveListener(GameUI_OnWatchExit);
                shared.gameRecordPlayer.OnStartedPlaying -= GameRecordPlayer_OnStartedPlaying;
            }
        }

        /// <summary>
        /// Coin and energy missions activate the collectable group named in their mission data with
        /// the matching collectable type, watch mode activates every checkpoint, and other mission
        /// types leave the level as loaded.
        /// </summary>
        private void SetupLevelForGameObjective(ILevel level, GameObjective gameObjective)
        {
            if (gameObjective.missionType == MissionTypes.CollectCoins)
            {
                level.SetActiveCollectableGroup((gameObjective.data as v1_CoinMission).collectableGroup, CollectableTypes.coin);
            }
            else if (gameObjective.missionType == MissionTypes.CollectEnergy)
            {
                level.SetActiveCollectableGroup((gameObjective.data as v1_EnergyMission).collectableGroup, CollectableTypes.energy);
            }
            else if (gameObjective.missionType == MissionTypes.watchRecording)
            {
                level.SetAllCheckpointsActivated();
            }
        }

        /// <summary>
        /// In watch mode the economy's run starts only when playback really begins, which starts
        /// the game time Update compares with watchRecordGameTime; in normal play StartRun has
        /// already done this.
        /// </summary>
        private void GameRecordPlayer_OnStartedPlaying()
        {
            if (economy.GetSessionGameObjective().missionType == MissionTypes.watchRecording)
            {
                economy.StartRun(level.GetCollectablesCount());
            }
        }

        /// <summary>
        /// The respawn button acts only during a run after the sphere has started, and then uses
        /// the death path with the respawn marked as user-requested.
        /// </summary>
        private void GameUI_OnRespawn()
        {
            if (runInProgress && sphereStarted)
            {
                userUsedUIRespawnButton = true;
                Gameplay_OnSphereDeath();
            }
        }

        private void GameUI_OnFinishQuit()
        {
            shared.analyticsController.AnalyticsOnboarding.LogAction(OnboardingActionType.LevelXMap, level.GetId());
            Quit();
        }

        /// <summary>
        /// Play again from the finish screen: after logging, it finishes the current session and
        /// starts a new one for the same level and sphere slot, using the level's mission type with
        /// null mission data. On success the run resets and starts within this state; if the
        /// economy refuses, it quits to the menu.
        /// </summary>
        private void GameUI_OnFinishRestart()
        {
            shared.analyticsController.LogLevelPlayAgain(
                shared.economy.GetSessionLevelID(), 
                shared.economy.GetUserSphere(
                    shared.economy.GetSessionSphereIndex()), 
                    shared.economy.GetLastRunFinishInfo()
            );

            shared.analyticsController.AnalyticsOnboarding.LogAction(OnboardingActionType.LevelXPlayAgain, level.GetId());

            runStartSource = RunStartSource.restartFinish;
            int levelId = economy.GetSessionLevelID();
            int sphereSlotIndex = economy.GetSessionSphereIndex();
            economy.FinishSession();

            MissionTypes previousMissionType = shared.economy.GetMissionForLevel(levelId);
            var gameObjective = new GameObjective();
            gameObjective.Set(previousMissionType, null);
            StartSessionStatus status = economy.StartSession(levelId, gameObjective, sphereSlotIndex);

            if (status == StartSessionStatus.SUCCESS)
            {
                Reset();
                Start();
            }
            else
            {
                Quit();
            }
        }

        /// <summary>
        /// A pause-menu restart stays in the same economy session, unlike the finish restart, then
        /// may show an interstitial ad at the Respawn placement whose result is only logged.
        /// </summary>
        private void GameUI_OnRestart()
        {
            runStartSource = RunStartSource.restartPause;
            shared.analyticsController.LogLevelRestart(
                economy.GetSessionLevelID(), 
                economy.GetGameTime(), 
                currentSpawnpointNumber, 
                economy.GetUserSphere(economy.GetSessionSphereIndex()),
                shared.economy.GetSessionGameObjective().missionType
            );
            Reset();
            Start();

            int lastUnlockedLevelId = shared.economy.GetLastUnlockedLevelID();
            if (AdController.CanShowInterstitial(InterstitialAdPlacement.Respawn, lastUnlockedLevelId))
            {
                AdController.ShowInterstitial(InterstitialAdPlacement.Respawn, InterstitialAdCallback, lastUnlockedLevelId);
            }
        }

        private void GameUI_OnQuit()
        {
            shared.analyticsController.AnalyticsOnboarding.LogAction(OnboardingActionType.LevelXExit, level.GetId());
            // The star count comes from the user's best time on this level, not from the current
            // run.
            int starsCount = economy.GetLevelSettings(level.GetId()).GetStarsCountForTime(economy.GetUserLevelDetails(level.GetId()).GetBestTime());
            shared.analyticsController.LogLevelExit(
                shared.economy.GetSessionLevelID(), 
                shared.economy.GetUserSphere(shared.economy.GetSessionSphereIndex()), 
                shared.economy.GetSessionGameObjective().missionType,
                starsCount,
                shared.economy.GetGameTime(),
                shared.economy.GetDeathCount(),
                currentSpawnpointNumber
            );

            //Quit the game while running the level
            if (runInProgress && !watchingRecord)
            {
                // Only a live run of the player's own is uploaded, marked as quit; watched replays
                // are skipped. The mediator is created for its work and not kept.
                new MediatorUploadGameRecord(
                    shared,
                    shared.gameRecorder.GetGameRecord(),
                    shared.economy.GetGameTime(),
                    shared.economy.GetDeathCount(),
                    BackendRaceStatus.Quit
                );
            }

            Quit();
        }

        private void GameUI_OnPause()
        {
            //Only show pause if it's not on the finish level UI.
            if (!finishReached)
            {
                shared.soundController.OnPause();
                gameUI.ShowPauseScreen(
                    economy.GetSessionGameObjective(),
                    economy.GetLevelSettings(economy.GetSessionLevelID()),
                    shared.soundController.SoundVolume,
                    shared.soundController.MusicVolume, 
                    runInProgress, 
                    false
                );

                Pause(true);
            }
        }

        private void GameUI_OnResume()
        {
            shared.soundController.OnResume();
            Pause(false);
        }

        private void GameUI_OnSoundVolumeChanged(float volume)
        {
            shared.soundController.SoundVolume = volume;
        }

        private void GameUI_OnMusicVolumeChanged(float volume)
        {
            shared.soundController.MusicVolume = volume;
        }

        private void GameUI_OnWatchExit()
        {
            Quit();
        }

        /// <summary>
        /// Marks this kind of checkpoint activated, shows its number and, if it is also a
        /// spawnpoint, moves the respawn point there; unlike Gameplay_OnCheckpointReached it does
        /// not push checkpoint state to the UI.
        /// </summary>
        private void Gameplay_OnCheckpointV2Reached(Collider checkpointCollider)
        {
            level.SetCheckpointV2Activated(checkpointCollider, true);
            shared.soundController.OnCheckpoint();
            currentCheckpointNumber = level.GetCheckpointV2Number(checkpointCollider);
            gameUI.ShowCheckpointLabel(currentCheckpointNumber);

            //Check if checkpoint is spawnpoint.
            if (level.IsCheckpointV2Spawnpoint(checkpointCollider))
            {
                gameplay.SetSpawnPoint(level.GetCheckpointV2Spawnpoint(checkpointCollider));
            }
        }

        /// <summary>
        /// Records the checkpoint's number, marks it activated and pushes the whole checkpoint
        /// state array to the UI; it does not change the spawn point.
        /// </summary>
        private void Gameplay_OnCheckpointReached(Collider checkpointCollider)
        {
            currentCheckpointNumber = level.GetCheckpointNumber(checkpointCollider);
            level.SetCheckpointActivated(checkpointCollider, true);
            shared.soundController.OnCheckpoint();
            gameUI.ShowCheckpointLabel(currentCheckpointNumber);
            gameUI.SetRunCheckpointsState(level.GetCheckpointsState());
        }

        /// <summary>
        /// Moves the respawn point here, then logs the deaths since the previous spawnpoint before
        /// zeroing them. Example: two deaths after spawnpoint 1, then reaching spawnpoint 2, logs
        /// number 2 with 2 deaths, and the count restarts at 0.
        /// </summary>
        private void Gameplay_OnSpawnpointReached(Collider spawnpointCollider)
        {
            OrientedPoint orientedPoint = level.GetSpawnpoint(spawnpointCollider);
            gameplay.SetSpawnPoint(orientedPoint);
            level.SetSpawnpointActivated(spawnpointCollider, true);
            shared.soundController.OnSpawnPoint();

            currentSpawnpointNumber = level.GetSpawnpointNumber(spawnpointCollider);

            var stars = economy.GetLevelSettings(level.GetId()).GetStarsCountForTime(economy.GetUserLevelDetails(level.GetId()).GetBestTime());

            int numCheckpoints = GetCurrentActivatedCheckpointsCount();

            shared.analyticsController.LogCheckpoint(
                shared.economy.GetSessionLevelID(), 
                shared.economy.GetUserSphere(shared.economy.GetSessionSphereIndex()), 
                shared.economy.GetSessionGameObjective().missionType, 
                stars, 
                numCheckpoints,
                shared.economy.GetGameTime(),
                currentSpawnpointDeaths,
                currentSpawnpointNumber
            );

            currentSpawnpointDeaths = 0;
            gameUI.ShowSpawnpointLabel(currentSpawnpointNumber);
        }

        /// <summary>
        /// Handles both real deaths and the respawn button. During a run it counts the death in the
        /// economy and locally, clears sphereStarted, respawns at the current spawn point, logs,
        /// may show an interstitial and plays the circles animation; outside a run it only
        /// deactivates gameplay.
        /// </summary>
        private void Gameplay_OnSphereDeath()
        {
            if (runInProgress)
            {
                shared.soundController.OnSphereDeath();

                //Increase dead count and respawn sphere.
                economy.IncreaseDeathCount();
                currentSpawnpointDeaths++;

                sphereStarted = false;
                gameplay.Respawn();

                int lastUnlockedLevelId = shared.economy.GetLastUnlockedLevelID();
                shared.analyticsController.LogRespawn(economy.GetSessionLevelID(), currentSpawnpointNumber, userUsedUIRespawnButton);
                if (AdController.CanShowInterstitial(InterstitialAdPlacement.Respawn, lastUnlockedLevelId))
                {
                    AdController.ShowInterstitial(InterstitialAdPlacement.Respawn, InterstitialAdCallback, lastUnlockedLevelId);
                }

                //Play the circles animation for after respawn
                shared.UI.circlesAnimation.Play();
                userUsedUIRespawnButton = false;
            }
            else
            {
                gameplay.Deactivate();
            }
        }

        /// <summary>
        /// Counts true entries in the level's checkpoint state; for example [true, false, true]
        /// gives 2, and an empty array gives 0.
        /// </summary>
        private int GetCurrentActivatedCheckpointsCount()
        {
            int count = 0;
            bool[] checkpointsStates = level.GetCheckpointsState();

            for (int i = 0; i < checkpointsStates.Length; i++)
            {
                if (checkpointsStates[i])
                {
                    count++;
                }
            }

            return count;
        }

        /// <summary>
        /// Only a finish during a run counts: clearing runInProgress makes later finish events do
        /// nothing and later deaths only deactivate gameplay, finishReached blocks the pause
        /// screen, and a MediatorGameFinish is then created with the shared data.
        /// </summary>
        private void Gameplay_OnFinishReached()
        {
            if (runInProgress)
            {
                var starsCount = economy.GetLevelSettings(level.GetId()).GetStarsCountForTime(economy.GetUserLevelDetails(level.GetId()).GetBestTime());
                var numCheckpoints = GetCurrentActivatedCheckpointsCount();
                //100 Means it was a finish checkpoint
                currentSpawnpointNumber = 100;
                shared.analyticsController.LogCheckpoint(
                    shared.economy.GetSessionLevelID(), 
                    shared.economy.GetUserSphere(shared.economy.GetSessionSphereIndex()), 
                    shared.economy.GetSessionGameObjective().missionType, 
                    starsCount, 
                    numCheckpoints,
                    shared.economy.GetGameTime(),
                    currentSpawnpointDeaths,
                    currentSpawnpointNumber
                );

                runInProgress = false;
                finishReached = true;
                new MediatorGameFinish(shared);
            }
        }

        /// <summary>
        /// Callback for both interstitial calls, which use the Respawn placement; it only logs the
        /// result.
        /// </summary>
        private void InterstitialAdCallback(ShowResult result)
        {
            shared.analyticsController.LogInterstitialAd(shared.economy.GetLastUnlockedLevelID(), InterstitialAdPlacement.Respawn, result);
        }

        private void Gameplay_OnSphereCollision(Collision collisionInfo)
        {
            shared.soundController.OnSphereCollision(collisionInfo);
        }

        /// <summary>
        /// Raised whenever the sphere starts moving, including after each respawn; only the first
        /// start of a run calls StartRun, later ones set sphereStarted and play the movement sound.
        /// </summary>
        private void Gameplay_OnSphereStart()
        {
            if (!runInProgress)
            {
                StartRun();
            }

            sphereStarted = true;
            shared.soundController.OnSphereStartMoving();
        }

        private void Gameplay_OnKeyReached(Collider keyCollider)
        {
            
        }

        private void Gameplay_OnCollectableReached(Collider collectableCollider)
        {
        }

        /// <summary>
        /// Forwards emitters the level creates while it initializes; the handler is detached in
        /// Level_OnLoaded, so emitters created later are not forwarded here.
        /// </summary>
        private void Level_OnSoundEmitterCreated(SoundEmitter emitter)
        {
            shared.soundController.OnSoundEmitterCreated(emitter);
        }

        /// <summary>
        /// During a live run of the player's own, shows the pause screen, pauses and uploads the
        /// record marked as app quit. Outside watch mode it also logs quit analytics even with no
        /// run active, and the economy and fastest-race data are saved in every case.
        /// </summary>
        private void SessionManager_OnApplicationEnteredBackground(GameSessionStatus sessionStatus)
        {
            if (runInProgress && !watchingRecord)
            {
                gameUI.ShowPauseScreen(
                    economy.GetSessionGameObjective(),
                    economy.GetLevelSettings(economy.GetSessionLevelID()),
                    shared.soundController.SoundVolume,
                    shared.soundController.MusicVolume,
                    runInProgress,
                    true
                );

                Pause(true);
                new MediatorUploadGameRecord(
                    shared,
                    shared.gameRecorder.GetGameRecord(),
                    shared.economy.GetGameTime(),
                    shared.economy.GetDeathCount(),
                    BackendRaceStatus.AppQuit
                );
            }

            if (!watchingRecord)
            {
                shared.analyticsController.AnalyticsOnboarding.LogAction(OnboardingActionType.LevelXQuitApp, level.GetId());
                int starsCount = economy.GetLevelSettings(level.GetId()).GetStarsCountForTime(economy.GetUserLevelDetails(level.GetId()).GetBestTime());
                shared.analyticsController.LogLevelQuit(
                    shared.economy.GetSessionLevelID(), 
                    shared.economy.GetUserSphere(shared.economy.GetSessionSphereIndex()), 
                    shared.economy.GetSessionGameObjective().missionType,
                    starsCount,
                    shared.economy.GetGameTime(),
                    shared.economy.GetDeathCount(),
                    currentSpawnpointNumber
                );
            }

            //Save economy just in case.
            shared.economy.Save();

            //Save here fastest race data from levels
            shared.fastestRaceManager.Save();
        }

        /// <summary>
        /// Reports the resume to analytics outside watch mode only; the game stays paused until the
        /// user resumes from the pause screen shown on going to the background.
        /// </summary>
        private void SessionManager_OnApplicationResumed(GameSessionStatus sessionStatus)
        {
            if (!watchingRecord)
            {
                shared.analyticsController.ResumedGame(shared.economy.GetLastUnlockedLevelID());
            }
        }
    }
}
