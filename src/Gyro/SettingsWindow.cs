/*
 * Settings window with a player-name field on top of the volume sliders. Init wires the save
 * button, caches the scale transition and parent canvas, and destroys the reset-progression
 * button. Saving forwards a non-empty name to OnNameSet and always flashes the name text black and
 * white. Show and Hide stop any flash and restore white text. SetScreenPointForTransition converts
 * a screen point into the parent's local space and uses it as the transition's start position.
 */
using UnityEngine;
using System.Linq;

using UnityEngine.UI;
using TMPro;

using DG.Tweening;

namespace Gyro
{
    public class SettingsWindow : SoundVolumesScreen
    {
        private System.Action<string> OnNameSet;                        // Returns the name set from text input

        public UIButton saveButton;
        public TMP_InputField playerNameInput;
        public TextMeshProUGUI playerNameInputText;
        public TextMeshProUGUI connectionStatusField;

        public GameObject resetProgressionButton;


        private UISHTScaleWithAlphaFromPoint transition;
        private Canvas parentCanvas;



        protected override void Init()
        {
            base.Init();

            saveButton.AddListener(OnSaveButton);

            // Either component may be missing; SetScreenPointForTransition then does nothing.
            transition = GetComponent<UISHTScaleWithAlphaFromPoint>();
            parentCanvas = GetComponentInParent<Canvas>();

            // Destroys the reset button object at Init, so it is removed from the window.
            Destroy(resetProgressionButton);
        }


        public override void Show(bool instant = false)
        {
            // Stops a leftover flash so the window never opens with black name text.
            StopTweenPlayerNameInputText();

            
            base.Show(instant);
        }


        public override void Hide( bool instant = false )
        {
            StopTweenPlayerNameInputText();
            base.Hide(instant);
        }

        public void SetScreenPointForTransition(Vector3 screenPoint)
        {
            if ( transition != null && parentCanvas != null )
            {
                Vector2 localPoint;

                // The canvas's worldCamera is passed; for a Screen Space Overlay canvas it is
                // null, which RectTransformUtility accepts for that mode.
                RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform.parent as RectTransform, screenPoint, parentCanvas.worldCamera, out localPoint  );

                transition.SetStartPosition(localPoint);
            }
        }

        public void SetDetails( string playerName, bool isGameCenterConnected, float soundVolume, float musicVolume )
        {
            SetVolumes(soundVolume, musicVolume);

            // Only the name and the volumes are applied here.
            playerNameInput.text                = playerName;
        }


        public void SetListeners( System.Action<string> OnNameSet, System.Action<float> OnSoundVolume, System.Action<float> OnMusicVolume  )
        {
            SetVolumeListeners(OnSoundVolume, OnMusicVolume);
            this.OnNameSet = OnNameSet;
        }

        public override void ResetListeners()
        {
            base.ResetListeners();

            OnNameSet       = null;
        }



        private void OnSaveButton()
        {
            string setName = playerNameInput.text;
            
            // An empty name is not forwarded, but the flash below still plays.
            if ( OnNameSet != null && setName != string.Empty )
            {
                OnNameSet.Invoke(setName);
            }

            StartTweenPlayerNameInputText();
        }




        private Sequence tweenPlayerNameInputText;


        private void StopTweenPlayerNameInputText()
        {
            if (tweenPlayerNameInputText != null )
            {
                tweenPlayerNameInputText.Kill();
                tweenPlayerNameInputText = null;
            }

            playerNameInputText.color = Color.white;
        }

        private void StartTweenPlayerNameInputText()
        {
            StopTweenPlayerNameInputText();

            // With 0.15 s steps the text is black at 0 s, white at 0.15 s, black at 0.30 s and
            // white again at 0.45 s.
            const float delay = 0.15f;

            tweenPlayerNameInputText = DOTween.Sequence();
            // Auto-kill frees the sequence when it ends; the field still holds the reference until
            // the next Stop call clears it.
            tweenPlayerNameInputText.SetAutoKill(true);

            tweenPlayerNameInputText.AppendCallback(()=> {
                playerNameInputText.color = Color.black;
            } );
            tweenPlayerNameInputText.AppendInterval(delay);

            tweenPlayerNameInputText.AppendCallback(()=> {
                playerNameInputText.color = Color.white;
            } );
            tweenPlayerNameInputText.AppendInterval(delay);


            tweenPlayerNameInputText.AppendCallback(()=> {
                playerNameInputText.color = Color.black;
            } );
            tweenPlayerNameInputText.AppendInterval(delay);

            tweenPlayerNameInputText.AppendCallback(()=> {
                playerNameInputText.color = Color.white;
            } );

            tweenPlayerNameInputText.Play();
        }



        public void OnResetProgressionButton()
        {
            Debug.Log("RESET PROGRESSION^^^^^^^^^^^^^^^");

            // Deletes all saved user preferences, then reloads the active scene by name so
            // everything restarts from empty data.
            UserPrefs.DeleteAll();

            UnityEngine.SceneManagement.SceneManager.LoadScene(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        }
    }
}
