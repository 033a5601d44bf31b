/*
 * Base window for two volume sliders. Slider positions from minValue to 1 stand for volumes 0 to
 * 1, and callbacks always get the volume, not the slider position. Change handlers clamp the
 * slider into that range before reporting. Mute buttons move a slider to minValue, which goes
 * through the same handler and reports 0.
 */
using UnityEngine;
using TMPro;

using UnityEngine.UI;
using UnityEngine.Events;

namespace Gyro
{
    public class SoundVolumesScreen : UIWindowScreen
    {
        private System.Action<float> OnSoundVolume;
        private System.Action<float> OnMusicVolume; 


        public UIButton buttonSound;
        public Slider sliderSound;

        public UIButton buttonMusic;
        public Slider sliderMusic;

        /// <summary>
        /// Sets the lowest slider position. Slider 0.1 means volume 0; volume 0.5 means slider 0.1
        /// + 0.5 × 0.9 = 0.55.
        /// </summary>
        private float minValue = 0.1f;

        protected override void Init()
        {
            base.Init();

            buttonSound.AddListener(MuteSound);
            buttonMusic.AddListener(MuteMusic);

            sliderSound.onValueChanged.AddListener(OnSliderSoundChanged);
            sliderMusic.onValueChanged.AddListener(OnSliderMusicChanged);


            // The change listeners are already attached, so these assignments run the handlers;
            // callbacks receive a value only if they are already set.
            sliderSound.value = minValue;
            sliderMusic.value = minValue;
        }


        public void MuteMusic()
        {
            sliderMusic.value = minValue;
        }

        public void MuteSound()
        {
            sliderSound.value = minValue;
        }

        public void SetVolumes( float soundVolume, float musicVolume )
        {
            SetVolume(sliderSound, soundVolume);
            SetVolume(sliderMusic, musicVolume);
        }


        public void SetVolumeListeners( System.Action<float> OnSoundVolume, System.Action<float> OnMusicVolume )
        {
            this.OnSoundVolume   = OnSoundVolume; 
            this.OnMusicVolume   = OnMusicVolume;
        }

        public virtual void ResetListeners()
        {
            OnSoundVolume   = null; 
            OnMusicVolume   = null;
        }


        public void OnSliderSoundChanged( float value )
        {
            // Assigning inside the handler only raises onValueChanged again when the value
            // changes, and a clamped value is already in range, so the handler does not keep
            // calling itself.
            sliderSound.value = Mathf.Clamp( value, minValue, 1 ); 
            
            if ( OnSoundVolume != null )
            {
                OnSoundVolume.Invoke( GetVolume(sliderSound) );
            }
        }

        public void OnSliderMusicChanged( float value )
        {
            sliderMusic.value = Mathf.Clamp(value, minValue, 1);

            if (OnMusicVolume != null)
            {
                OnMusicVolume.Invoke(GetVolume(sliderMusic));
            }
        }



        private float GetVolume( Slider slider )
        {
            // Inverse of SetVolume: slider 0.55 gives (0.55 − 0.1) / 0.9 = 0.5.
            return ( slider.value - minValue ) / ( 1 - minValue );
        }



        private void SetVolume( Slider slider, float volume )
        {
            slider.value = minValue + volume * ( 1- minValue  );
        }
    }
}
