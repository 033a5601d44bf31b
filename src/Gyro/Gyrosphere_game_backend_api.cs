using System.Security.Cryptography;

namespace Gyro
{
    public static class BackendConfig
    {
        /// <summary>
        /// Relative endpoint paths below are appended to this base, so it keeps its trailing slash
        /// and they have no leading one.
        /// </summary>
        public static string urlBase = "https://play.game-backend.example/GyroSphereEvolutionBackend/";

        public const string urlGetInventory = "api/getinventory";
        public const string urlSaveInventory = "api/saveinventory";
        public const string urlUpdateInventory = "api/updateinventory";
        public const string urlSaveRace = "api/saverace";
        public const string urlGetRace = "api/getrace";
        public const string urlGetPVP = "api/getpvp";
        public const string urlGetPVPChallenge = "api/getpvpchallenge";
        public const string urlGetFastestRace = "api/getfastestrace";
        public const string urlUpdatePVP = "api/updatepvp";
        public const string urlUpdateInstallID = "api/updateinstallguid";
    }

    /// <summary>
    /// Explicit values are kept because results may be exchanged as integers with the backend;
    /// renumbering would change their meaning.
    /// </summary>
    public enum BackendPVPResult
    {
        Unknown = 0,
        Won = 1,
        Lost = 2
    }

    public enum BackendPVPStatus
    {
        Pending = 0,
        Completed = 1,
        Playing = 2
    }

    /// <summary>
    /// Explicit values may be stored or sent as integers, so new statuses take new numbers rather
    /// than reusing these.
    /// </summary>
    public enum BackendRaceStatus
    {
        Finished = 0,       // The race was finished (checkpoint, finish line activated)
        Quit = 1,           // The race was stopped by the user (exit button pressed)
        AppQuit = 2,        // The race was interrupted by app closing
        FinishedFail = 3    // Could not finish the level OnFinishRunned
    }
}
