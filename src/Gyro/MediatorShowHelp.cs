/*
 * Opens the shared help window and calls onClosed once when it closes, logging an onboarding
 * action only when the tutorial opened it.
 */
using System;
using Gyro.AnalyticsEvent;

namespace Gyro
{
    /// <summary>
    /// Shows the gameplay help and reports its closing once.
    /// </summary>
    public class MediatorShowHelp
    {
        public enum ShowSource { Tutorial, User }

        private readonly HelpGameplayWindow window;
        private readonly Action onClosed;

        public MediatorShowHelp(SharedData shared, ShowSource source, Action onClosed)
        {
            window = shared.menuUI.helpGameplayWindow;
            this.onClosed = onClosed;
            // The handler is attached before Show, so a close during Show is still reported.
            window.OnWindowClose += Window_OnWindowClose;
            window.Show();
            if (source == ShowSource.Tutorial)
            {
                shared.analyticsController.AnalyticsOnboarding.LogAction(OnboardingActionType.AutoHelp, shared.economy.GetSessionLevelID());
            }
        }

        private void Window_OnWindowClose()
        {
            // Unsubscribing first means later closings of the same shared window do not call this
            // instance again.
            window.OnWindowClose -= Window_OnWindowClose;
            onClosed?.Invoke();
        }
    }
}
