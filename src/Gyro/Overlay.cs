using UnityEngine;
using UnityEngine.UI;

namespace Gyro
{
    /// <summary>
    /// A full-screen image that takes the touches meant for what lies under it while shown.
    /// </summary>
    [RequireComponent(typeof(Image))]
    public class Overlay : UIItem
    {
        public void SetColor(Color color)
        {
            GetComponent<Image>().color = color;
        }
    }
}
