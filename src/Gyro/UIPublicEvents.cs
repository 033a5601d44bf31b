namespace Gyro
{
    /// <summary>
    /// UI events that other systems (the sound controller) listen to.
    /// </summary>
    public static class UIPublicEvents
    {
        public static event System.Action OnUISphereUnlocked;

        public static void FireUISphereUnlocked()
        {
            OnUISphereUnlocked?.Invoke();
        }
    }
}
