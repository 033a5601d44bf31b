/*
 * Holds the references that the game's states and mediators pass between them; MediatorGameFinish,
 * for example, reads the economy, level, recorder and UI from it. The fields are public and set
 * from outside, and SetLevel replaces the current level.
 */
using Gyro.AnalyticsEvent;

namespace Gyro
{
    /// <summary>
    /// The scene's parts and the game's services that the states share.
    /// </summary>
    public class SharedData
    {
        public IGameplay gameplay;
        public GameUI gameUI;
        public IEconomy economy;
        public SphereManager sphereManager;
        public ILevel level;
        public GameRecordPlayer gameRecordPlayer;
        public GameRecorder gameRecorder;
        public SoundController soundController;
        public AnalyticsController analyticsController;
        public FastestRaceManager fastestRaceManager;
        public UI UI;
        public MenuUI menuUI;

        /// <summary>
        /// Swaps the level that later readers of the level field will see.
        /// </summary>
        public void SetLevel(ILevel level)
        {
            this.level = level;
        }
    }
}
