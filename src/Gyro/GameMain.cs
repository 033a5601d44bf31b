/*
 * Builds the whole game hierarchy in code at startup. Gameplay objects, managers, splash, menu
 * windows and in-game UI are created under a root that stays inactive while their references are
 * filled in, and then the root is activated. It then gathers the shared services into one
 * SharedData, gives the recorder and the record player the sphere's GyroTarget, and registers the
 * loading, menu and game states, starting in loading. Each object is a new named GameObject made
 * by Add under its parent.
 */
using Gyro.AnalyticsEvent;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Gyro
{
    /// <summary>
    /// The start: builds what the game's scene holds under an inactive root, wires it, activates
    /// it, then runs the game's states from loading. Buttons are named as the player finds them.
    /// </summary>
    public class GameMain : MonoBehaviour
    {
        /// <summary>
        /// What the host reaches the game through: it enters sessions no screen opens (PVP).
        /// </summary>
        public SharedData shared;
        /// <summary>
        /// Built in Awake and ticked by Update every frame.
        /// </summary>
        public StateMachine stateMachine;

        private void Awake()
        {
            var root = new GameObject("Scene");
            // Components added under an inactive root do not run Awake or OnEnable yet, so each
            // one can be wired before any of them starts.
            root.SetActive(false);
            Transform scene = root.transform;

            Gameplay gameplay = Add<Gameplay>(scene, "Gameplay");
            gameplay.cameraOperator = Add<CameraOperator>(gameplay, "CameraOperator");
            gameplay.cameraOperator.theCamera = Add<Camera>(gameplay.cameraOperator, "Camera");
            PhysicalSphere sphere = gameplay.physicalSphere = Add<PhysicalSphere>(gameplay, "PhysicalSphere");
            sphere.gameObject.AddComponent<Rigidbody>();
            sphere.gameObject.AddComponent<SphereCollider>();
            // One GyroTarget instance is the sphere's output and gameplay's main target, and is
            // later handed to the recorder and the record player as well.
            sphere.gyroTarget = gameplay.mainGyroTarget = sphere.gameObject.AddComponent<GyroTarget>();
            sphere.inputProcessor = sphere.gameObject.AddComponent<GameInputProcessor>();

            Add<SessionManager>(scene, "SessionManager");
            SoundController soundController = Add<SoundController>(scene, "SoundController");
            soundController.gameplay = gameplay;
            SphereManager sphereManager = Add<SphereManager>(scene, "SphereManager");
            // The splash lives outside the Canvas, with its own camera and sprite renderers.
            BuildSplash(scene);

            Canvas canvas = Add<Canvas>(scene, "Canvas");
            // Adding a RectTransform to a new GameObject replaces its Transform, which gives the
            // menu a UI rect under the canvas.
            MenuUI menuUI = Add<RectTransform>(canvas, "MenuUI").gameObject.AddComponent<MenuUI>();
            BuildMenu(menuUI);
            GameUI gameUI = BuildGameUI(canvas);
            // The same UI instance goes to the menu here and to SharedData below.
            UI ui = menuUI.UI = Add<UI>(canvas, "UI");
            ui.transitionScreen = Add<CanvasGroup>(ui, "TransitionScreen");
            // The transition screen is solid black; the UI holds its CanvasGroup.
            ui.transitionScreen.gameObject.AddComponent<Image>().color = Color.black;
            ui.circlesAnimation = Add<Animation>(ui, "Circles");
            // Before Gameplay.Start, which otherwise builds a sphere of its own.
            gameplay.SetStandaloneMode(false);
            // Activation runs Awake on everything built so far except objects left inactive, such
            // as the windows and GameUI, which wake when they are first activated.
            root.SetActive(true);

            // SharedData is made after activation, so the components' own Awake has already run
            // when the states receive them.
            shared = new SharedData
            {
                gameplay = gameplay,
                gameUI = gameUI,
                economy = new Economy(),
                sphereManager = sphereManager,
                gameRecorder = GameRecorder.Init(),
                gameRecordPlayer = GameRecordPlayer.Init(),
                soundController = soundController,
                analyticsController = new AnalyticsController(),
                fastestRaceManager = new FastestRaceManager(),
                UI = ui,
                menuUI = menuUI,
            };
            shared.gameRecorder.SetGyroTarget(sphere.gyroTarget);
            shared.gameRecordPlayer.SetGyroTarget(sphere.gyroTarget);

            stateMachine = new StateMachine();
            // Every state gets the same machine and SharedData; only StateLoading is entered here.
            stateMachine.AddState(new StateLoading(stateMachine, shared));
            stateMachine.AddState(new StateMenu(stateMachine, shared));
            stateMachine.AddState(new StateGame(stateMachine, shared));
            stateMachine.ChangeState(typeof(StateLoading));
        }

        private void Update()
        {
            stateMachine.Update();
        }

        /// <summary>
        /// Creates a named GameObject under parent and returns the new component. SetParent with
        /// worldPositionStays false keeps the default local position, rotation and scale instead of
        /// converting them to world space.
        /// </summary>
        private static T Add<T>(Component parent, string name) where T : Component
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            return go.AddComponent<T>();
        }

        /// <summary>
        /// Hidden until shown, with its show/hide transition.
        /// </summary>
        private static T Window<T>(Component parent, string name) where T : UIWindowScreen
        {
            T window = Add<T>(parent, name);
            // SettingsWindow gets the scale-from-a-point transition with alpha, and every other
            // window gets UISHT. The type test runs on the window component that was just added.
            window.gameObject.AddComponent(window is SettingsWindow ? typeof(UISHTScaleWithAlphaFromPoint) : typeof(UISHT));
            // Inactive so the window stays hidden and its Awake waits until it is first activated.
            window.gameObject.SetActive(false);
            return window;
        }

        private static TextMeshProUGUI Label(Component parent, string name)
        {
            return Add<TextMeshProUGUI>(parent, name);
        }

        private static StarsDisplay Stars(Component parent)
        {
            // Always three stars, named Star1 to Star3.
            StarsDisplay display = Add<StarsDisplay>(parent, "Stars");
            display.stars = new GameObject[3];
            for (int i = 0; i < display.stars.Length; i++)
            {
                display.stars[i] = Add<Image>(display, "Star" + (i + 1)).gameObject;
            }
            return display;
        }

        /// <summary>
        /// Used by both SettingsWindow and PauseScreen: the same four sound and music controls on
        /// any SoundVolumesScreen.
        /// </summary>
        private static void Volumes(SoundVolumesScreen screen)
        {
            screen.buttonSound = Add<UIButton>(screen, "SoundButton");
            screen.sliderSound = Add<Slider>(screen, "SoundSlider");
            screen.buttonMusic = Add<UIButton>(screen, "MusicButton");
            screen.sliderMusic = Add<Slider>(screen, "MusicSlider");
        }

        private static void BuildSplash(Transform scene)
        {
            SplashScreen splash = Add<SplashScreen>(scene, "Splash");
            splash.loadCamera = Add<Camera>(splash, "LoadCamera");
            splash.splashGreyLeft = Add<SpriteRenderer>(splash, "SplashGreyLeft");
            splash.splashGreyRight = Add<SpriteRenderer>(splash, "SplashGreyRight");
            splash.splash = Add<SpriteRenderer>(splash, "SplashImage");
            splash.loadingBG = Add<SpriteRenderer>(splash, "LoadingBG");
            splash.loading = Add<SpriteRenderer>(splash, "Loading");
        }

        /// <summary>
        /// Reads GameSettings once. The number of levels sizes the map's buttons, and the number of
        /// spheres sizes the carousel and its page dots.
        /// </summary>
        private static void BuildMenu(MenuUI menu)
        {
            GameSettings gameSettings = GameSettings.Load();
            int levels = gameSettings.levels.Length;
            int spheres = gameSettings.spheres.Length;

            MapScreen map = menu.mapScreen = Window<MapScreen>(menu, "MapScreen");
            map.levelButtons = new UIButton[levels];
            for (int i = 0; i < levels; i++)
            {
                // Level buttons are numbered from 1 (Level1 for index 0), each with a label and a
                // star display.
                UIButton level = map.levelButtons[i] = Add<UIButton>(map, "Level" + (i + 1));
                Label(level, "Label");
                Stars(level);
            }
            map.settingsButton = Add<UIButton>(map, "SettingsButton");

            LevelDetailsWindow details = menu.levelDetailsWindow = Window<LevelDetailsWindow>(menu, "LevelDetailsWindow");
            details.titleLabel = Label(details, "Title");
            details.bestTimeLabel = Label(details, "BestTime");
            details.starsDisplay = Stars(details);
            details.playButton = Add<UIButton>(details, "PlayButton");
            details.watchButton = Add<UIButton>(details, "WatchButton");
            details.backButton = Add<UIButton>(details, "BackButton");

            SelectCurrentSphereWindow select = menu.selectCurrentSphereWindow = Window<SelectCurrentSphereWindow>(menu, "SelectCurrentSphereWindow");
            select.titleField = Label(select, "Title");
            select.starsDisplay = Stars(select);
            Carousel carousel = select.carousel = Add<Carousel>(select, "Carousel");
            // The ScrollRect and its controller share one GameObject, and the controller is
            // pointed back at it.
            ScrollRect scroll = Add<ScrollRect>(carousel, "Scroll");
            carousel.controller = scroll.gameObject.AddComponent<CaltaLia.ScrollRectController>();
            carousel.controller.scrollRect = scroll;
            scroll.viewport = Add<RectTransform>(scroll, "Viewport");
            scroll.viewport.sizeDelta = new Vector2(300f, 100f);
            RectTransform content = scroll.content = Add<HorizontalLayoutGroup>(scroll.viewport, "Content").GetComponent<RectTransform>();
            // Anchored and pivoted at the viewport's left edge, vertically centred.
            content.anchorMin = content.anchorMax = content.pivot = new Vector2(0f, 0.5f);
            // LeftPadding is added before the items and RightPadding after them, so in the
            // horizontal layout the items sit between the two.
            carousel.leftPadding = Add<RectTransform>(content, "LeftPadding");
            carousel.targets = new SphereSelectScrollItem[spheres];
            select.pageDots = Add<PageDotsDisplay>(select, "PageDots");
            select.pageDots.dots = new Image[spheres];
            // Item i and dot i are made in the same pass, so the carousel's targets and the page
            // dots line up by index; both count from 0.
            for (int i = 0; i < spheres; i++)
            {
                var item = Add<SelectCurrentSphereCarouselItem>(content, "Item" + i);
                item.titleLabel = Label(item, "Title");
                item.descriptionLabel = Label(item, "Description");
                item.sphereImage = Add<Image>(item, "Sphere");
                item.lockImage = Add<Image>(item, "Lock");
                carousel.targets[i] = item;
                select.pageDots.dots[i] = Add<Image>(select.pageDots, "Dot" + i);
            }
            carousel.rightPadding = Add<RectTransform>(content, "RightPadding");
            carousel.leftButton = Add<Button>(carousel, "LeftButton");
            // The arrow buttons call the carousel directly, with no UIButton wrapper.
            carousel.leftButton.onClick.AddListener(carousel.GoLeft);
            carousel.rightButton = Add<Button>(carousel, "RightButton");
            carousel.rightButton.onClick.AddListener(carousel.GoRight);
            select.backButton = Add<UIButton>(select, "SelectBackButton");
            select.selectButton = Add<UIButtonAngled>(select, "SelectButton");
            select.sliderTopSpeed = Add<Slider>(select, "TopSpeed");
            select.sliderHandling = Add<Slider>(select, "Handling");
            select.overlay = Add<Overlay>(select, "Overlay");
            select.overlay.gameObject.SetActive(false);

            SettingsWindow settings = menu.settingsWindow = Window<SettingsWindow>(menu, "SettingsWindow");
            Volumes(settings);
            settings.saveButton = Add<UIButton>(settings, "SaveButton");
            settings.playerNameInput = Add<TMP_InputField>(settings, "PlayerNameInput");
            settings.playerNameInputText = Label(settings.playerNameInput, "Text");
            settings.connectionStatusField = Label(settings, "ConnectionStatus");
            settings.resetProgressionButton = Add<Button>(settings, "ResetProgressionButton").gameObject;
            // The close button is not stored; its listener hides the settings window.
            Add<Button>(settings, "SettingsCloseButton").onClick.AddListener(() => settings.Hide());

            LockedLevelWindow locked = menu.lockedLevelWindow = Window<LockedLevelWindow>(menu, "LockedLevelWindow");
            locked.messageLabel = Label(locked, "Message");
            locked.okButton = Add<UIButton>(locked, "LockedOkButton");

            HelpGameplayWindow help = menu.helpGameplayWindow = Window<HelpGameplayWindow>(menu, "HelpGameplayWindow");
            help.helpLabel = Label(help, "Help");
            help.closeButton = Add<UIButton>(help, "HelpCloseButton");

            UnlockedArenaWindow arena = Window<UnlockedArenaWindow>(menu, "UnlockedArenaWindow");
            arena.labelStars = Label(arena, "Stars");
            arena.labelArena = Label(arena, "Arena");
            arena.labelArenaName = Label(arena, "ArenaName");
            arena.buttonOk = Add<UIButton>(arena, "ArenaOkButton");
        }

        /// <summary>
        /// Hidden until a level is played.
        /// </summary>
        private static GameUI BuildGameUI(Canvas canvas)
        {
            GameUI gameUI = Add<GameUI>(canvas, "GameUI");
            gameUI.gameObject.SetActive(false);
            gameUI.currentGameTimeDisplay = Add<UIItem>(gameUI, "GameTime");
            // The time label is not kept in a field; GameUI.SetRunTime finds it under this item
            // with GetComponentInChildren.
            Label(gameUI.currentGameTimeDisplay, "Time");
            gameUI.pauseButton = Add<UIButton>(gameUI, "PauseButton");
            gameUI.respawnButton = Add<UIButton>(gameUI, "RespawnButton");
            gameUI.watchExitButton = Add<UIButton>(gameUI, "WatchExitButton");
            // The watch exit button starts inactive, unlike the pause and respawn buttons.
            gameUI.watchExitButton.gameObject.SetActive(false);
            gameUI.checkpointLabel = Label(gameUI, "CheckpointLabel");
            gameUI.spawnpointLabel = Label(gameUI, "SpawnpointLabel");
            gameUI.checkpointsStateLabel = Label(gameUI, "CheckpointsState");
            gameUI.levelNameLabel = Label(gameUI, "LevelName");

            // The pause screen reuses Volumes for its sound controls. Its primary button is the
            // restart one and its secondary button is the quit one.
            PauseScreen pause = gameUI.pauseScreen = Window<PauseScreen>(gameUI, "PauseScreen");
            Volumes(pause);
            pause.title = Label(pause, "Title");
            pause.buttonResume = Add<UIButton>(pause, "ResumeButton");
            pause.buttonPrimary = Add<UIButton>(pause, "RestartButton");
            pause.buttonSecondary = Add<UIButton>(pause, "QuitButton");

            // The finish screen gets the fields FinishScreen reads in SetDetails and Init.
            FinishScreen finish = gameUI.finishScreen = Window<FinishScreen>(gameUI, "FinishScreen");
            finish.title = Label(finish, "Title");
            finish.timeLabel = Label(finish, "Time");
            finish.bestTimeLabel = Label(finish, "BestTime");
            finish.newBestLabel = Label(finish, "NewBest");
            finish.starsDisplay = Stars(finish);
            finish.playAgainButton = Add<UIButton>(finish, "PlayAgainButton");
            finish.mapButton = Add<UIButton>(finish, "MapButton");
            return gameUI;
        }
    }
}
