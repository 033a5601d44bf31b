/*
 * Holds the menu's window references and a StateMachine that runs the map state and an empty
 * state. Init must be called first: it creates the machine, and GoToEmpty and GoToMap use it
 * directly. Update ticks the machine each frame once it exists. When the map state reports a level
 * selection, it is passed on through the OnSelectLevel event. FadeToState hands the state change
 * to the UI's transition screen as the callback of ShowTransitionScreen, and that callback then
 * hides the screen over 0.2 s.
 */
using UnityEngine;


namespace Gyro
{

    public class MenuUIDelegates
    {
        public delegate void SelectLevel(int levelID);
    }

    public class MenuUI : MonoBehaviour
    {
        public event System.Action OnInitialized;



        public event MenuUIDelegates.SelectLevel OnSelectLevel;



        public MapScreen mapScreen;
        public SelectCurrentSphereWindow selectCurrentSphereWindow;
        public LevelDetailsWindow levelDetailsWindow;
        public SettingsWindow settingsWindow;
        public LockedLevelWindow lockedLevelWindow;
        public HelpGameplayWindow helpGameplayWindow;


        public UI UI;



        public StateMachine stateMachine;


        public void Init(SharedData shared)
        {
            // Each call builds a new machine and drops any earlier one with its states.
            stateMachine = new StateMachine();

            // The map state gets Map_OnSelectLevel, so a level picked on the map reaches
            // OnSelectLevel subscribers of this class.
            stateMachine.AddState( new StateMap( stateMachine, shared, mapScreen,             Map_OnSelectLevel    ) );

            stateMachine.AddState(new StateEmpty(stateMachine, shared));
        }


        public void FadeToState( System.Action stateChangingAction)
        {
            // Wraps the caller's action so the transition screen is hidden only after the state
            // change has run.
            System.Action action = ()=> {
                stateChangingAction();   
                UI.HideTransitionScreen( 0.2f);
            };

            UI.ShowTransitionScreen(0.2f, action);
        }


        private void Update()
        {
            // stateMachine stays null until Init, so frames before Init do nothing.
            if ( stateMachine != null )
            {
                stateMachine.Update();
            }
        }


        //--------------------------------------------
        // UI
        //--------------------------------------------

        public UI GetUI()
        {
            return UI;
        }

        public void ShowSettings(string playerName, bool isGameCenterConnected, float soundVolume, float musicVolume, Vector3 screenPoint )
        {
           // The start point is set before Show so the opening transition begins at the given
           // screen point.
           settingsWindow.SetScreenPointForTransition(screenPoint);

           settingsWindow.Show();
           settingsWindow.SetDetails(playerName, isGameCenterConnected, soundVolume, musicVolume);
        }

  


        //--------------------------------------------
        // States
        //--------------------------------------------

        public void GoToEmpty()
        {
            stateMachine.ChangeState( typeof(StateEmpty) );
        }

        public void GoToMap()
        {
            stateMachine.ChangeState( typeof(StateMap) );
        }

        //--------------------------------------------
        // Events
        //--------------------------------------------

        private void Map_OnSelectLevel(int levelID)
        {
            OnSelectLevel?.Invoke( levelID );
        }

        //-------------------------------------------------------
        // Private
        //-------------------------------------------------------

        private void FireInitialized()
        {
            OnInitialized?.Invoke();
        }


    }
}
