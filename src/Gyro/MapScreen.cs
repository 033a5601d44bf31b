using System;
using TMPro;

namespace Gyro
{
    /// <summary>
    /// The map: a button a level (its label and StarsDisplay among its children) and the settings
    /// button; a pressed level is reported by OnLevelSelected.
    /// </summary>
    public class MapScreen : UIWindowScreen
    {
        /// <summary>
        /// The button of level ID i + 1 is at i.
        /// </summary>
        public UIButton[] levelButtons;
        public UIButton settingsButton;

        public event Action<int> OnLevelSelected;

        protected override void Init()
        {
            base.Init();
            for (int i = 0; i < levelButtons.Length; i++)
            {
                int levelID = i + 1;
                levelButtons[i].AddListener(() => FireLevelSelected(levelID));
            }
        }

        /// <summary>
        /// A locked level shows no stars.
        /// </summary>
        public void SetLevel(int levelID, string levelName, int stars, bool locked)
        {
            UIButton button = levelButtons[levelID - 1];
            button.GetComponentInChildren<TMP_Text>(true).text = locked ? levelName + "\n(locked)" : levelName;
            StarsDisplay starsDisplay = button.GetComponentInChildren<StarsDisplay>(true);
            starsDisplay.gameObject.SetActive(!locked);
            starsDisplay.SetNumberOfStars(stars);
        }

        private void FireLevelSelected(int levelID)
        {
            OnLevelSelected?.Invoke(levelID);
        }
    }
}
