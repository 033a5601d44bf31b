/*
 * Static events that any code can subscribe to and raise through their Fire methods; each Fire
 * method first checks for subscribers, since invoking an event that has none throws.
 */
using UnityEngine;

public class EventManager : MonoBehaviour
{
    #region SimpleEventHandler

    public delegate void SimpleEventHandler();

    public static event SimpleEventHandler OnWorldUpdated;

    public static void FireWorldUpdated()
    {
        if (OnWorldUpdated != null)
        {
            OnWorldUpdated();
        }
    }

    #endregion

    #region TestHandler

    /// <summary>
    /// The two string arguments are handed unchanged to every subscriber.
    /// </summary>
    public delegate void TestHandler(string testValue1, string testValue2);

    public static event TestHandler OnTest;

    public static void FireTest(string testValue1, string testValue2)
    {
        if (OnTest != null)
        {
            OnTest(testValue1, testValue2);
        }
    }

    #endregion
}
