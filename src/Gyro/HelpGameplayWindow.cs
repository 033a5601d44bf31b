using TMPro;

namespace Gyro
{
    /// <summary>
    /// How to play; its close button hides it.
    /// </summary>
    public class HelpGameplayWindow : UIWindowScreen
    {
        public TextMeshProUGUI helpLabel;
        public UIButton closeButton;

        protected override void Init()
        {
            base.Init();
            helpLabel.text = "Tilt your device to roll the sphere.\nPass every checkpoint and reach the finish as fast as you can.";
            closeButton.AddListener(() => Hide());
        }
    }
}
