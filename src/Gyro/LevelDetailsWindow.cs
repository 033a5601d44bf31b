using System;
using TMPro;

namespace Gyro
{
    /// <summary>
    /// A level's name, best time and stars, with play, watch the fastest race and back; each
    /// button closes the window, then calls its listener.
    /// </summary>
    public class LevelDetailsWindow : UIWindowScreen
    {
        public TextMeshProUGUI titleLabel;
        public TextMeshProUGUI bestTimeLabel;
        public StarsDisplay starsDisplay;
        public UIButton playButton;
        public UIButton watchButton;
        public UIButton backButton;

        private Action onPlay;
        private Action onWatch;
        private Action onBack;

        protected override void Init()
        {
            base.Init();
            playButton.AddListener(() => Close(onPlay));
            watchButton.AddListener(() => Close(onWatch));
            backButton.AddListener(() => Close(onBack));
        }

        public override void Show(bool instant = false)
        {
            base.Show(instant);
            SessionManager.SetSessionStatus(GameSessionStatus.LevelInfo);
        }

        public override void Hide(bool instant = false)
        {
            base.Hide(instant);
            SessionManager.SetSessionStatus(GameSessionStatus.Map);
        }

        /// <summary>
        /// Watching is possible only when the level has a fastest race.
        /// </summary>
        public void SetDetails(LevelDefinition levelDefinition, UserLevelData userLevelData, bool hasFastestRace)
        {
            int bestTime = userLevelData.GetBestTime();
            titleLabel.text = levelDefinition.levelName;
            bestTimeLabel.text = GameCommon.FormatGameTime(bestTime);
            starsDisplay.SetNumberOfStars(levelDefinition.GetStarsCountForTime(bestTime));
            watchButton.SetInteractable(hasFastestRace);
        }

        public void SetListeners(Action onPlay, Action onWatch, Action onBack)
        {
            this.onPlay = onPlay;
            this.onWatch = onWatch;
            this.onBack = onBack;
        }

        private void Close(Action action)
        {
            Hide();
            action?.Invoke();
        }
    }
}
