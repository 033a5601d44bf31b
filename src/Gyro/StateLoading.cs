/*
 * Runs start-up as a list of steps, one per Update call, and reports done/steps after each step
 * but the last. For six steps that is 1/6 through 5/6. The last step starts the gameplay load,
 * which ends by event and reports 1. A later Update then reports 1.1, logs the load and moves the
 * machine to the menu on the map.
 */
using System;
using Gyro.AnalyticsEvent;
using UnityEngine;

namespace Gyro
{
    /// <summary>
    /// Loads the game one step a frame, reporting the progress 0..1 after each step and a value
    /// above 1 when done; then the menu shows the map.
    /// </summary>
    public class StateLoading : BaseState
    {
        public static event Action<float> OnLoadProgressUpdate;

        private Action[] steps;
        private int done;
        private bool gameplayLoaded;

        public StateLoading(StateMachine stateMachine, SharedData shared) : base(stateMachine, shared)
        {
        }

        public override void Enter()
        {
            base.Enter();
            done = 0;
            gameplayLoaded = false;
            shared.analyticsController.AnalyticsOnboarding.LogAction(OnboardingActionType.AppStarted, 0);
            steps = new Action[]
            {
                UserPrefs.Init,
                () => shared.economy.Init(ABTestSegments.OnboardingNotSegmented),
                shared.fastestRaceManager.Load,
                shared.soundController.Init,
                () => shared.menuUI.Init(shared),
                InitGameplay,
            };
        }

        /// <summary>
        /// The gameplay step is done when the gameplay reports it has loaded.
        /// </summary>
        public override void Update()
        {
            if (done < steps.Length)
            {
                // The post-increment counts this step as done before the check, so the last step
                // reports no fraction; the gameplay event reports 1 instead.
                steps[done++]();
                if (done < steps.Length)
                {
                    FireLoadProgressUpdate((float)done / steps.Length);
                }
            }
            else if (gameplayLoaded)
            {
                // Reached only on a frame after all steps ran and the event fired; until then
                // Update does nothing.
                FireLoadProgressUpdate(1.1f);
                shared.analyticsController.AnalyticsOnboarding.LogAction(OnboardingActionType.AppLoaded, 0);
                stateMachine.ChangeState(typeof(StateMenu));
                shared.menuUI.GoToMap();
            }
        }

        private void InitGameplay()
        {
            // Subscribes before Init, so a load that completes inside Init is still heard.
            shared.gameplay.OnLoaded += Gameplay_OnLoaded;
            shared.gameplay.Init();
        }

        private void Gameplay_OnLoaded()
        {
            // Unsubscribes at once, so a later gameplay load no longer reaches this state.
            shared.gameplay.OnLoaded -= Gameplay_OnLoaded;
            gameplayLoaded = true;
            FireLoadProgressUpdate(1f);
        }

        private void FireLoadProgressUpdate(float progress)
        {
            OnLoadProgressUpdate?.Invoke(progress);
        }
    }
}
