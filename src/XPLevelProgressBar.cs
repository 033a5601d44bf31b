/*
 * Keeps a UIAngledProgress fill equal to a value clamped to 0–1; ExecuteInEditMode lets Start
 * apply the stored value in the editor too.
 */
using UnityEngine;

[ExecuteInEditMode]
public class XPLevelProgressBar : MonoBehaviour
{
    public UIAngledProgress progress;

    public float value;

    void Start ()
    {
        progress.fillValue = value;
	}



    public void SetValue( float targetValue )
    {
        value = Mathf.Clamp01( targetValue );
        progress.fillValue = value;
    }
}
