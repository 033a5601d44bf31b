/*
 * Gives subclasses a scene instance that is looked up lazily: the first read of Instance calls
 * FindObjectOfType, caches the result, and logs an error when none exists.
 */
using UnityEngine;

public class Singleton<T> : CustomMonoBehaviour where T : CustomMonoBehaviour
{
    protected static T _instance;

    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = (T)FindObjectOfType(typeof(T));
                if (_instance == null)
                    Debug.LogError("An instance of '" + typeof(T) + "' is needed in the scene, but there is none.");
            }
            return _instance;
        }
    }
}
