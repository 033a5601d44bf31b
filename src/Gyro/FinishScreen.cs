/*
 * Shows a finished run's level name, time, best time, stars and a new-best marker, and turns its
 * two buttons into callbacks supplied by the caller. The buttons are wired once in Init.
 * SetDetails and SetListeners are called each time the screen is shown, and the second one
 * replaces the previous callbacks.
 */
using System;
using TMPro;

namespace Gyro
{
    /// <summary>
    /// The result of a run: time, best time, a new best, stars; play again or back to the map.
    /// </summary>
    public class FinishScreen : UIWindowScreen
    {
        public TextMeshProUGUI title;
        public TextMeshProUGUI timeLabel;
        public TextMeshProUGUI bestTimeLabel;
        public TextMeshProUGUI newBestLabel;
        public StarsDisplay starsDisplay;
        public UIButton playAgainButton;
        public UIButton mapButton;

        private Action onPlayAgain;
        private Action onMap;

        protected override void Init()
        {
            base.Init();
            playAgainButton.AddListener(PlayAgain);
            mapButton.AddListener(Map);
        }

        public void SetDetails(RunFinishInfo info, LevelDefinition levelDefinition)
        {
            title.text = levelDefinition.levelName;
            timeLabel.text = GameCommon.FormatGameTime(info.gameTime);
            bestTimeLabel.text = GameCommon.FormatGameTime(info.bestTime);
            // The new-best label is visible only when the run set a new best.
            newBestLabel.gameObject.SetActive(info.isNewBestTime);
            starsDisplay.SetNumberOfStars(info.stars);
        }

        public void SetListeners(Action onPlayAgain, Action onMap)
        {
            this.onPlayAgain = onPlayAgain;
            this.onMap = onMap;
        }

        private void PlayAgain()
        {
            // Hides first, then calls back; a null callback just hides.
            Hide();
            onPlayAgain?.Invoke();
        }

        private void Map()
        {
            Hide();
            onMap?.Invoke();
        }
    }
}
