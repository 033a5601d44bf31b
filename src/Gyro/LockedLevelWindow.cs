using System.Collections.Generic;
using TMPro;

namespace Gyro
{
    /// <summary>
    /// Tells what opens a locked level: finishing the level before it, more stars, or both.
    /// </summary>
    public class LockedLevelWindow : UIWindowScreen
    {
        public TextMeshProUGUI messageLabel;
        public UIButton okButton;

        protected override void Init()
        {
            base.Init();
            okButton.AddListener(() => Hide());
        }

        /// <summary>
        /// 0 for a condition already met.
        /// </summary>
        public void SetDetails(int levelToFinish, int starsNeeded)
        {
            var needs = new List<string>();
            if (levelToFinish > 0)
            {
                needs.Add("finish Level " + levelToFinish);
            }
            if (starsNeeded > 0)
            {
                needs.Add("have " + starsNeeded + " stars");
            }
            messageLabel.text = "To open this level, " + string.Join(" and ", needs) + ".";
        }
    }
}
