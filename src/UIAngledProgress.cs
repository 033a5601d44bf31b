using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A progress bar with an angled end; fillValue (0..1) is its fill image's amount.
/// </summary>
public class UIAngledProgress : MonoBehaviour
{
    public Image fillImage;

    public float fillValue
    {
        get { return fillImage.fillAmount; }
        set { fillImage.fillAmount = value; }
    }
}
