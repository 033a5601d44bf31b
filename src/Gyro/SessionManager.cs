/*
 * Tracks the game's session status, total play time and time spent away, and keeps them across
 * launches through a JSON record stored in UserPrefs. Awake loads the record, sets the status to
 * Loading and restores the status saved at the last quit as the previous one. Each pause stores a
 * real-time stamp, a wall-clock string and the status, adds the elapsed play time and saves. Each
 * resume stamps the return time and broadcasts an event. The read-only properties derive elapsed
 * values from these shared static stamps, so they are only valid after Awake has created the
 * record.
 */
using UnityEngine;

namespace Gyro {

    public class SessionManager : Singleton<SessionManager> {
        /// <summary>
        /// Written by Awake and OnApplicationPause, and read by updatePlaytime and
        /// broadcastApplicationPaused to choose between the pause branch and the resume branch.
        /// </summary>
        public static bool ApplicationIsPaused = false;

        private static GameSessionStatus currentSessionStatus;
        private static GameSessionStatus previousSessionStatus;

        /// <summary>
        /// Time.time at the last Awake, pause or resume, so that updatePlaytime can add only the
        /// span since then to the stored total.
        /// </summary>
        private static float startSessionTimeStamp;           // This i the number of seconds since the game has been opened. 

        /// <summary>
        /// Created and loaded in Awake; every static property dereferences it, so reading them
        /// before Awake runs throws a NullReferenceException.
        /// </summary>
        private static SessionManagerData persistentData;



        /// <summary>
        /// Stays 0 until the first resume of this launch, which TimeSpentInBackground then turns
        /// into a negative difference that is clamped.
        /// </summary>
        private static float    resumeSessionRealTimeStamp;   // This is the number of seconds sincee till we reopened the game.
        private static System.DateTime dateTimeAtResumeSession;   // This is the actual DateTime timestamp we revived an event, so we can calculate how many seconds the application was closed for

        public delegate void ApplicationWillEnterBackground(GameSessionStatus sessionStatus);
        public static event ApplicationWillEnterBackground OnApplicationEnteredBackground;

        public delegate void ApplicationResumed(GameSessionStatus sessionStatus);
        public static event ApplicationResumed OnApplicationResumed;

        /// <summary>
        /// The difference between the two real-time stamps, clamped at 0: paused at 120 s and
        /// resumed at 300 s gives 180. It also stays 0 when the stored pause stamp comes from an
        /// earlier launch, because realtimeSinceStartup starts again from zero.
        /// </summary>
        public static float TimeSpentInBackground { 
            get { 
                 float timeInBackground = resumeSessionRealTimeStamp - persistentData.RealTimeWhenApplicationPaused;
                 return (timeInBackground > 0) ? ( timeInBackground ) : (0);
            }   
            // logDebugMessage has an empty body, so assigning to this or any other read-only
            // property here does nothing at all.
            set    { logDebugMessage("Time spend in background is read only!"); }
        }

        /// <summary>
        /// Wall-clock seconds from the saved pause string to the last Awake or resume, for example
        /// 10:00:00 to 10:05:30 gives 330; it is 0 when no pause has ever been saved.
        /// </summary>
        public static float TimeSinceQuit { 
            get { 
                float timeSinceQuit = 0;
                if( persistentData.DateTimeOnApplicationPausedString != string.Empty){
                    // Parses the text written by DateTime.Now.ToString() in OnApplicationPause, so
                    // both use the current culture's format.
                    System.DateTime lastSavedDateTime = System.DateTime.Parse(persistentData.DateTimeOnApplicationPausedString );
                    timeSinceQuit  = (float)(dateTimeAtResumeSession - lastSavedDateTime).TotalSeconds;
                }
                return timeSinceQuit;
            }   
            set    { logDebugMessage("Time spend in background is read only!"); }
        }

        /// <summary>
        /// The stored total plus scaled game time since the last stamp, so the current session
        /// counts before it has been saved.
        /// </summary>
        public static float TotalPlayTime { 
            get {  
                float currentPlaytime = Time.time - startSessionTimeStamp;
                 return persistentData.TotalPlayTime + currentPlaytime;
            }
            set    { logDebugMessage("TotalPlayTime is read only!"); }
        }

        public static GameSessionStatus PreviousSessionStatus { get{return previousSessionStatus; } set{logDebugMessage("PreviousSessionStatus is read only!");} }
        public static GameSessionStatus CurrentSessionStatus { get{return currentSessionStatus; } set{logDebugMessage("CurrentSessionStatus is read only!");} }

        /// <summary>
        /// Shifts the statuses only on a real change, so setting the same status twice does not
        /// overwrite the remembered previous one.
        /// </summary>
        public static void SetSessionStatus(GameSessionStatus value){
            if( value != currentSessionStatus){
                previousSessionStatus = currentSessionStatus;
                currentSessionStatus = value;
            }
        }

        /// <summary>
        /// Undoes a single step: previous becomes Unknown, so a second call does nothing until
        /// SetSessionStatus records a new change.
        /// </summary>
        public static void ReturnToPreviousSessionStatus(){
            if(previousSessionStatus != GameSessionStatus.Unknown){
                currentSessionStatus = previousSessionStatus;
                previousSessionStatus = GameSessionStatus.Unknown;
            }
            else{
                 logDebugMessage("Cannot go to previous session mode!");
            }
        }

        private void broadcastApplicationPaused(){
            if(ApplicationIsPaused){
                // On resume, the status passed here has already been through the IAP and ad swap
                // in OnApplicationPause.
                if(OnApplicationEnteredBackground != null) OnApplicationEnteredBackground(CurrentSessionStatus);
            }else{
                 if(OnApplicationResumed != null) OnApplicationResumed(CurrentSessionStatus);
            }
        }

		private void Awake () {
            // Load must run before SessionStatusOnQuit is read two lines below; when no record
            // exists, the field defaults are used.
            persistentData = new SessionManagerData();
            persistentData.Load();
            ApplicationIsPaused = false;

            currentSessionStatus = GameSessionStatus.Loading;
            previousSessionStatus = persistentData.SessionStatusOnQuit;

            dateTimeAtResumeSession = System.DateTime.Now;

            // ApplicationIsPaused is false at this point, so the call only sets the play-time
            // stamp and adds nothing.
            updatePlaytime();
        }
            
		
		private void OnApplicationPause ( bool pauseStatus ){
            ApplicationIsPaused = pauseStatus;

            if(pauseStatus){
                // Save timestamp for when the game becomes unresponsive
                persistentData.RealTimeWhenApplicationPaused = Time.realtimeSinceStartup;
                // Stored as culture-formatted text and parsed back by TimeSinceQuit on the next
                // Awake or resume.
                persistentData.DateTimeOnApplicationPausedString = System.DateTime.Now.ToString();
                persistentData.SessionStatusOnQuit = currentSessionStatus;
                // Save returns early unless the record is marked dirty, so the fields set above
                // would otherwise not be written.
                persistentData.markForSaving();
                persistentData.Save();
            }
            else{
                // Coming back from a purchase or an ad restores the status that was active before
                // it. For example, a change from X to RewardedAd followed by a resume leaves
                // current X and previous RewardedAd.
                if(currentSessionStatus == GameSessionStatus.IAP || 
                   currentSessionStatus == GameSessionStatus.InterstitialAd || 
                   currentSessionStatus == GameSessionStatus.RewardedAd)
                    {
                    // Swap previous and current
                    var tmp = previousSessionStatus;
                    previousSessionStatus = currentSessionStatus;
                    currentSessionStatus = tmp;
                }

                resumeSessionRealTimeStamp = Time.realtimeSinceStartup;
                dateTimeAtResumeSession = System.DateTime.Now;
            }

            // On pause this adds the played span to the total; on resume it only moves the stamp
            // forward, so time in the background is not counted as play.
            updatePlaytime();
            
            // After a pause, this second Save writes the total that updatePlaytime just updated;
            // on resume nothing is marked, so it returns at once.
            persistentData.Save();
            broadcastApplicationPaused();
            // Flushes PlayerPrefs to disk only when pausing.
            if(pauseStatus)
                UserPrefs.Save();
		}


        // This event happens on iOS but not on Android.
		private void OnApplicationQuit () {
            // Runs the full pause path, so quitting stores the same stamps, status and play time
            // as a pause does.
            OnApplicationPause(true);
		}

        private static void logDebugMessage(string messageString)
        {
        }

        /// <summary>
        /// Must run with ApplicationIsPaused already set for the current transition, since that
        /// flag selects the branch.
        /// </summary>
        private void updatePlaytime(){
            if(ApplicationIsPaused){
                // Save the total time spent playing
                persistentData.TotalPlayTime += Time.time - startSessionTimeStamp;
                persistentData.SessionStatusOnQuit = CurrentSessionStatus;
                persistentData.markForSaving();

                logDebugMessage("App Paused Total Play Time:" + persistentData.TotalPlayTime + " time=" + Time.time.ToString("f2"));
            }else{
                logDebugMessage("App Resumed Total Play Time:" + persistentData.TotalPlayTime + " time=" + Time.time.ToString("f2"));
            }

            // Reset in both branches, so each later span is measured from this transition.
            startSessionTimeStamp = Time.time;
        }
    }

    /// <summary>
    /// Persisted through JsonUtility, which writes only the public fields; the private dirty flag
    /// is never stored.
    /// </summary>
    [System.Serializable]
    public class SessionManagerData : IStorable {
        public float TotalPlayTime = 0;
        public float RealTimeWhenApplicationPaused = 0;
        public string DateTimeOnApplicationPausedString = string.Empty;
        public GameSessionStatus SessionStatusOnQuit;

        /// <summary>
        /// Dirty flag: set by markForSaving, cleared by Save and Load.
        /// </summary>
        private bool someValueChanged = false;

        private void logDebugMessage(string messageString)  {
        }

        public void markForSaving()  {
            someValueChanged = true;
        }

        public void Save()
        {
            if (!someValueChanged)
                return;
            someValueChanged = false;
            string jsonData   = JsonUtility.ToJson(this, true);

            logDebugMessage( "Saving Data to PlayerPrefs\n" + jsonData);
            // Only sets the string; the write to disk happens when UserPrefs.Save is called.
            UserPrefs.SetString(PlayerPrefsKeys.STORED_SESSIONMANAGER_DATA, jsonData );
        }

        public void Load()
        {
            string jsonData = string.Empty;
            if (UserPrefs.HasKey(PlayerPrefsKeys.STORED_SESSIONMANAGER_DATA))
            {
                jsonData = UserPrefs.GetString(PlayerPrefsKeys.STORED_SESSIONMANAGER_DATA);
                logDebugMessage( "Loading Data from PlayerPrefs\n" + jsonData);
                // Overwrites the fields present in the JSON; without the key, the defaults from
                // construction stay as they are.
                JsonUtility.FromJsonOverwrite(jsonData, this);
                someValueChanged = false;
            }
        }
    }
}
