/*
 * Base behaviour that hides the inherited transform with a cached one, fetched by GetComponent on
 * the first read and through the setter.
 */
using UnityEngine;

public class CustomMonoBehaviour : MonoBehaviour
{
    private Transform _transform;

    public new Transform transform
    {
        get
        {
            if (_transform == null)
            {
                transform = GetComponent<Transform>();
            }
            return _transform;
        }
        set
        {
            _transform = value;
        }
    }

    public void DebugBreak()
    {
        Debug.Break();
    }
}
