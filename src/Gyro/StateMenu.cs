/*
 * Drives the menu while it is current. A selected level shows either the locked-level window or
 * its details, whose buttons lead to the sphere window or to a replay of the fastest race. Either
 * choice starts a session and, on success, fades to the game state. levelID carries the selected
 * level between these callbacks. Each Enter compares the opened arenas with those seen on the
 * previous Enter and announces a new one when the count grew.
 */
using System.Collections.Generic;
using System.Linq;
using Gyro.AnalyticsEvent;
using UnityEngine;

namespace Gyro
{
    /// <summary>
    /// The menu: a selected level leads through its details and the sphere choice to a session
    /// and the game; a newly opened arena is announced.
    /// </summary>
    public class StateMenu : BaseState
    {
        /// <summary>
        /// Loaded once per state object, at construction.
        /// </summary>
        private readonly GameSettings settings = GameSettings.Load();

        /// <summary>
        /// Null until the first Enter, which only records them.
        /// </summary>
        private List<int> openedEnvironments;

        /// <summary>
        /// The sphere selected when the sphere window was last shown; one selected since then is
        /// shown unlocking.
        /// </summary>
        private int shownSphereIndex;
        private int levelID;

        public StateMenu(StateMachine stateMachine, SharedData shared) : base(stateMachine, shared)
        {
        }

        private IEconomy economy
        {
            get { return shared.economy; }
        }

        private MenuUI menuUI
        {
            get { return shared.menuUI; }
        }

        public override void Enter()
        {
            base.Enter();
            // A run quit from the pause screen leaves the time scale at 0; the menus run on time.
            Time.timeScale = 1f;
            shared.UI.HideTransitionScreen(0.2f);
            shared.soundController.SetBackgroundMusicState(BackgroundMusicState.Map);
            SessionManager.SetSessionStatus(GameSessionStatus.Map);
            // Removed again in Exit, so only the current menu state answers level selections.
            menuUI.OnSelectLevel += MenuUI_OnSelectLevel;

            List<int> opened = economy.GetOpenedEnvironments();
            // On the first Enter the arenas and the selected sphere are only recorded as the
            // baseline, and nothing is announced.
            if (openedEnvironments == null)
            {
                shownSphereIndex = economy.GetSelectedSphereSlotIndex();
            }
            else if (opened.Count > openedEnvironments.Count)
            {
                // Only the last arena in the list is announced: going from 2 to 4 opened arenas
                // shows a window only for the fourth.
                int arena = opened.Last();
                var window = menuUI.GetComponentInChildren<UnlockedArenaWindow>(true);
                window.SetDetails(arena, GetArena(arena).starsNeeded);
                window.Show();
            }
            // Kept for the next Enter, which compares its count against the new list.
            openedEnvironments = opened;
        }

        public override void Exit()
        {
            menuUI.OnSelectLevel -= MenuUI_OnSelectLevel;
            base.Exit();
        }

        private ArenaDefinition GetArena(int environment)
        {
            // First throws when no arena has this environment.
            return settings.arenas.First(arena => arena.environment == environment);
        }

        private void MenuUI_OnSelectLevel(int levelID)
        {
            this.levelID = levelID;
            LevelDefinition level = economy.GetLevelSettings(levelID);
            if (Economy.IsLevelLocked(economy, level))
            {
                bool arenaOpened = economy.GetOpenedEnvironments().Contains(level.environment);
                Debug.Log("Menu: level " + levelID + " is locked");
                // The first value is the previous level when this one lies past the last unlocked
                // level, else 0; for example, level 7 with level 5 last unlocked gives 6. Stars
                // needed is 0 once the level's arena is open.
                menuUI.lockedLevelWindow.SetDetails(levelID > economy.GetLastUnlockedLevelID() ? levelID - 1 : 0, arenaOpened ? 0 : GetArena(level.environment).starsNeeded);
                menuUI.lockedLevelWindow.Show();
                return;
            }
            shared.analyticsController.AnalyticsOnboarding.LogAction(OnboardingActionType.LevelXInfo, levelID);
            // The lookup takes both the level and its version, so the watch option needs a
            // recording that matches both.
            bool hasFastestRace = shared.fastestRaceManager.GetFastestRace(levelID, level.levelVersion) != null;
            menuUI.levelDetailsWindow.SetDetails(level, economy.GetUserLevelDetails(levelID), hasFastestRace);
            menuUI.levelDetailsWindow.SetListeners(ShowSelectSphere, WatchFastestRace, null);
            menuUI.levelDetailsWindow.Show();
        }

        private void ShowSelectSphere()
        {
            shared.analyticsController.AnalyticsOnboarding.LogAction(OnboardingActionType.LevelXSelectSphere, levelID);
            SelectCurrentSphereWindow window = menuUI.selectCurrentSphereWindow;
            int selected = economy.GetSelectedSphereSlotIndex();
            // Slot indices follow the order of settings.spheres, which keeps them aligned with the
            // unlock levels passed below.
            GyroSphereData[] progression = settings.spheres.Select((sphere, i) => new GyroSphereData { model = sphere.model, slotIndex = i, topSpeed = sphere.topSpeed, handling = sphere.handling }).ToArray();
            window.SetListeners(SphereSelected, null);
            window.Show();
            // Details are set after Show. The last shown selection goes in so that a newer choice
            // shows as unlocking, and is then updated so it does not show again.
            window.SetDetails(economy.GetUserSpheres(), selected, shownSphereIndex, progression, settings.spheres.Select(sphere => sphere.unlockLevel).ToArray(), economy.GetUserLevelDetails(levelID), economy.GetLevelSettings(levelID));
            shownSphereIndex = selected;
        }

        private void SphereSelected(int sphereIndex)
        {
            economy.SetSelectedSphere(sphereIndex);
            // Recorded here as well, so the next sphere window treats this choice as already
            // shown.
            shownSphereIndex = sphereIndex;
            StartGame(economy.GetMissionForLevel(levelID), sphereIndex);
        }

        private void WatchFastestRace()
        {
            shared.analyticsController.AnalyticsOnboarding.LogAction(OnboardingActionType.LevelXWatch, levelID);
            // The replay runs with the currently selected sphere.
            StartGame(MissionTypes.watchRecording, economy.GetSelectedSphereSlotIndex());
        }

        private void StartGame(MissionTypes missionType, int sphereIndex)
        {
            var objective = new GameObjective();
            objective.Set(missionType, null);
            // Any status other than SUCCESS is only logged, and the menu stays as it is.
            StartSessionStatus status = economy.StartSession(levelID, objective, sphereIndex);
            Debug.Log("Menu: " + missionType + " level " + levelID + " with sphere " + sphereIndex + ": " + status);
            if (status == StartSessionStatus.SUCCESS)
            {
                // The state changes only once the screen is covered, 0.2 s later in unscaled time.
                shared.UI.ShowTransitionScreen(0.2f, () =>
                {
                    menuUI.GoToEmpty();
                    stateMachine.ChangeState(typeof(StateGame));
                });
            }
        }
    }
}
