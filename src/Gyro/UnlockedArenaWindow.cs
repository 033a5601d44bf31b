/*
 * Arena-unlocked notice: SetDetails writes the required stars after a TextMeshPro sprite tag, the
 * arena number, and the arena's full name from GameCommon; the OK button just hides the window.
 */
using UnityEngine;
using UnityEngine.UI;

using TMPro;

namespace Gyro
{
    public class UnlockedArenaWindow : UIWindowScreen
    {
        public TextMeshProUGUI labelStars;
        public TextMeshProUGUI labelArena;
        public TextMeshProUGUI labelArenaName;
        public UIButton buttonOk;

        protected override void Init()
        {
            base.Init();

            buttonOk.AddListener( OnOkButton );
        }

        private void OnOkButton()
        {
            Hide();
        }

        public void SetDetails(int arenaNumber, int starsNeeded)
        {
            labelStars.text     = string.Format("<sprite=\"icons\" name=\"star_prilevex\">{0}", starsNeeded);
            labelArena.text     = string.Format("Arena {0}", arenaNumber);
            labelArenaName.text = GameCommon.GetEnvironmentFullName(arenaNumber);
        }
    }
}
