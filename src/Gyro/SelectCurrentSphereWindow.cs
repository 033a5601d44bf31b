/*
 * Carousel window for choosing a sphere. SetDetails must run before any carousel event, since it
 * fills the arrays that every handler indexes. It builds one carousel option per userSpheres slot:
 * null slots are locked and show the progression model with its unlock level. When a sphere has
 * just been unlocked, the carousel starts on the previous pick and an unlock animation scrolls to
 * it. Selecting maps the carousel's model to an owned sphere's slotIndex for OnSphereSelected; a
 * locked pick snaps back to the last owned slot. Show and Hide also set the session status.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

using TMPro;

using DG.Tweening;

using Game.Progression;


using UnityEngine.Events;


namespace Gyro
{

    public class SelectCurrentSphereWindow : UIWindowScreen
    {
        private System.Action<int> OnSphereSelected; 		    // Sphere has been selected and bought
        private System.Action OnBack; 						// Back to menu

        public TextMeshProUGUI titleField;

        public StarsDisplay starsDisplay;


        /// <summary>
        /// Built with one entry per userSpheres slot in the same order, so a carousel index is also
        /// a userSpheres and spheresProgresssion index.
        /// </summary>
        private GyroSphereModels[] carouselOptions;

        /// <summary>
        /// A null entry marks a sphere the user does not own yet.
        /// </summary>
        private List<GyroSphereData> userSpheres;
        private GyroSphereData[] spheresProgresssion;
        private int currentSphereIndex;


        [Space(5)]
        public Carousel carousel;



        public UIButton backButton;
        public UIButtonAngled selectButton;

        public Slider sliderTopSpeed;
        public Slider sliderHandling;

        public PageDotsDisplay pageDots;

        public Overlay overlay;


        /// <summary>
        /// Kept so Hide can stop the unlock animation while it is still running.
        /// </summary>
        private Sequence unlockSequence;


        protected override void Init()
        {
            base.Init();


            // shTransition may be absent, in which case no show-finished handler is attached.
            if ( shTransition != null )
            {
                shTransition.OnShowFinished += OnShowFinished;
            }
        }


        public override void Show(bool instant = false)
        {
            base.Show(instant);
            gameObject.SetActive(true);

            SessionManager.SetSessionStatus(GameSessionStatus.SelectSphere);
        }

        public override void Hide(bool instant = false)
        {

            // Stops the unlock sequence before hiding, so its remaining callbacks do not scroll
            // the carousel or touch the overlay afterward.
            if (unlockSequence != null)
            {
                unlockSequence.Kill();
                unlockSequence = null;
            }

            base.Hide(instant);

            SessionManager.SetSessionStatus(GameSessionStatus.Map);
        }

        private void OnEnable()
        {
            // Handlers are attached in OnEnable and removed in OnDisable, so each enable adds one
            // set and they only run while the window is active.
            selectButton.AddListener( OnSelectPressed );
            backButton.AddListener( OnBackPressed );
            carousel.OnIndexSet += OnIndexSetHandler;
            carousel.OnTargetClick += OnSphereClick;

            OnWindowClose += OnQuit;
        }

        private void OnDisable()
        {
            selectButton.RemoveListener(OnSelectPressed);
            backButton.RemoveListener(OnBackPressed);
            carousel.OnIndexSet -= OnIndexSetHandler;
            carousel.OnTargetClick -= OnSphereClick;

            OnWindowClose -= OnQuit;
        }


        private void OnIndexSetHandler(int index)
        {
            GyroSphereData sphereData = spheresProgresssion[index];
            // Lerp maps a 0–1 stat onto 0.07–1, so a stat of 0 still shows a sliver. Example:
            // topSpeed 0.5 gives 0.07 + 0.5 × 0.93 = 0.535.
            sliderTopSpeed.value = Mathf.Lerp(0.07f, 1, sphereData.topSpeed);
            sliderHandling.value = Mathf.Lerp(0.07f, 1, sphereData.handling);
            pageDots.SetPageIndex(index);
        }


        private void OnSphereClick()
        {
            
            // A click on a locked sphere does nothing; a click on an owned one acts like the
            // select button.
            if (userSpheres[carousel.GetIndex()] != null )
            {
                OnSelectPressed();
            }
        }



		private void OnSelectPressed()
		{
            // GetSphereIndexForModel returns -1 when the model shown belongs to no owned sphere,
            // that is, a locked slot.
            int index = GetSphereIndexForModel(carouselOptions[carousel.GetIndex()]);
            if ( index >= 0 )
            {
                OnSphereSelected?.Invoke(index);

                Hide();
            }
            else
            {
                // Finds the last owned slot, or 0 when none is owned. Example: userSpheres [A,
                // null, B, null] snaps the carousel to 2.
                int set = 0;
                for ( int i = 0; i < userSpheres.Count; ++i )
                {
                    if (userSpheres[i] != null)
                    {
                        set = i;
                    }
                }
                carousel.SetIndex(set, false);
            }
		}


		private void OnBackPressed()
		{
			// Hides instantly before OnBack runs, so the caller acts with the window already
			// closed.
			Hide( true );
            OnBack?.Invoke();
        }


        private void OnQuit()
        {
        }



		public void SetListeners( System.Action<int> OnSphereSelected, System.Action OnBack )
		{
            this.OnSphereSelected = OnSphereSelected;
            this.OnBack = OnBack;
        }


		public void SetDetails(
            List<GyroSphereData> userSpheres, 
            int currentSphereIndex, 
            int beforeUnlockSelectedSphereIndex, 
            GyroSphereData[] spheresProgresssion, 
            int[] spheresUnlockLevels, 
            UserLevelData userLevelData, 
            LevelDefinition levelDefinition 
        )
		{
			titleField.text = levelDefinition.levelName;
			// The star count comes from the level's best time and is shown next to the level name.
			int starsCount = levelDefinition.GetStarsCountForTime(userLevelData.GetBestTime());
			starsDisplay.SetNumberOfStars(starsCount);



            // A new unlock is assumed when the current index is above 0 and differs from the index
            // chosen before the unlock. Example: current 2, before 1 gives true, and slot 0 never
            // counts.
            bool unlock = currentSphereIndex > 0 && currentSphereIndex != beforeUnlockSelectedSphereIndex;

            List<string> names = new List<string>();
            List<string> descriptions = new List<string>();
            List <GyroSphereModels> models = new List<GyroSphereModels>();

            for ( int i = 0; i < userSpheres.Count; ++i )
            {
                if ( userSpheres[i] != null )
                {
                    models.Add(userSpheres[i].model);
                    names.Add( GyroSphereDetails.GetName( userSpheres[i].model ) );

                    // The newly unlocked sphere keeps its unlock text for now, so the item's
                    // unlock animation can fade that text out.
                    if ( unlock && i == currentSphereIndex )
                    {
                        descriptions.Add( string.Format("unlocks at\n<size=150%><b>Level {0}</b></size>",  spheresUnlockLevels[i] ) );
                    }
                    else
                    {
                        descriptions.Add( string.Empty );
                    }
                }
                else
                {
                    // For a locked slot the model comes from the progression entry at the same
                    // index, so spheresProgresssion and spheresUnlockLevels need at least
                    // userSpheres.Count entries.
                    models.Add(spheresProgresssion[i].model);
                    names.Add (  GyroSphereDetails.GetName( spheresProgresssion[i].model ) );
                    descriptions.Add( string.Format("unlocks at\n<size=150%><b>Level {0}</b></size>", spheresUnlockLevels[i] ) );
                }
            }


            // The arrays are stored before SetIndex is called below, since SetIndex can trigger
            // OnIndexSetHandler, which reads them.
            carouselOptions = models.ToArray();
            this.userSpheres = userSpheres;
            this.spheresProgresssion = spheresProgresssion;
            this.currentSphereIndex = currentSphereIndex;


            carousel.SetBuyOptions( carouselOptions, names.ToArray(), descriptions.ToArray() );


            if ( unlock )
            {
                // Starting on the earlier sphere lets the unlock animation scroll over to the new
                // one.
                carousel.SetIndex(beforeUnlockSelectedSphereIndex, true);

                ShowUnlockAnimation();
            }
            else
            {
                carousel.SetIndex(currentSphereIndex, true);
            }
		}

        private int GetSphereIndexForModel(GyroSphereModels model)
        {
            for ( int i = 0; i < userSpheres.Count; ++i )
            {
                if ( userSpheres[i] != null && userSpheres[i].model == model )
                {
                    // Returns the sphere's slotIndex, not the loop position i.
                    return userSpheres[i].slotIndex;
                }
            }

            return -1;
        }



        //-------------------------------------------------------
        // Transitions
        //-------------------------------------------------------

        private void OnShowFinished()
        {
            
        }



        //-------------------------------------------------------
        // Unlock animation
        //-------------------------------------------------------

       




        private void ShowUnlockAnimation()
        {
            // A fully transparent overlay stays shown for the whole sequence. Timeline: scroll at
            // 0.4 s, item unlock at 1.15 s, overlay hidden at 1.65 s.
            overlay.SetColor(new Color(0, 0, 0, 0));
            overlay.Show();


            unlockSequence = DOTween.Sequence();

            unlockSequence.AppendInterval(0.4f);
            unlockSequence.AppendCallback( 
                () => {
                    carousel.SetIndex(currentSphereIndex, false);
                }
            );

            unlockSequence.AppendInterval(0.75f);
            unlockSequence.AppendCallback(()=>{
                // The cast requires the carousel item at currentSphereIndex to be a
                // SelectCurrentSphereCarouselItem; any other type throws InvalidCastException.
                SelectCurrentSphereCarouselItem carouselItem = (SelectCurrentSphereCarouselItem)carousel.GetItem(currentSphereIndex);
                carouselItem.ShowUnlockAnimation();
            });

            unlockSequence.AppendInterval(0.5f);
            unlockSequence.AppendCallback(()=> {
                overlay.Hide();
            } );

            unlockSequence.Play();


            
        }





    }
}
