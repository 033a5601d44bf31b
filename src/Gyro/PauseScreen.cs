/*
 * Pause window built on the volume-slider screen, with resume, primary and secondary buttons wired
 * once in Init. SetListeners stores the three callbacks and the volume callbacks, and
 * ResetListeners clears them all. The Hide override always invokes OnResume after hiding, so
 * resume, or any other caller of Hide, reports a resume. The primary and secondary buttons call
 * base.Hide, which closes the window without firing OnResume, and then invoke their own callback.
 */
using UnityEngine;
using TMPro;

namespace Gyro
{
    public class PauseScreen : SoundVolumesScreen
    {
     

        private System.Action OnResume;
        private System.Action OnPrimaryButton;
        private System.Action OnSecondaryButton;

        public TextMeshProUGUI title;

        public UIButton buttonResume;
        public UIButton buttonPrimary;
        public UIButton buttonSecondary;


        protected override void Init()
        {
            base.Init();

            buttonResume.AddListener(ResumeButton);
            buttonPrimary.AddListener(PrimaryButton);
            buttonSecondary.AddListener(SecondaryButton);
        }


        public void ResumeButton()
        {
            Hide();
        }

        public void PrimaryButton()
        {
            // Calling base.Hide skips this class's Hide override, so OnResume is not invoked
            // before OnPrimaryButton.
            base.Hide();
            OnPrimaryButton?.Invoke();
        }

        public void SecondaryButton()
        {
            base.Hide();
            OnSecondaryButton?.Invoke();
        }

        public virtual void SetDetails( GameObjective gameObjective, LevelDefinition levelDefinition, float soundVolume, float musicVolume, bool runInProgress)
        {
            SetVolumes(soundVolume, musicVolume);
            // levelDefinition must not be null: only its name is read, to set the title.
            title.text = levelDefinition.levelName;
        }


        public void SetListeners(System.Action OnResume, System.Action OnPrimaryButton, System.Action OnSecondaryButton, System.Action<float> OnSoundVolume, System.Action<float> OnMusicVolume)
        {
            SetVolumeListeners(OnSoundVolume, OnMusicVolume);

            this.OnResume = OnResume;
            this.OnPrimaryButton = OnPrimaryButton;
            this.OnSecondaryButton = OnSecondaryButton;
        }


        public override void ResetListeners()
        {
            base.ResetListeners();

            OnResume = null;
            OnPrimaryButton = null;
            OnSecondaryButton = null;
        }

        public override void Hide(bool instant = false)
        {
           
            base.Hide(instant);
            OnResume?.Invoke();
        }
    }

}
