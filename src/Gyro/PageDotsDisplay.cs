using UnityEngine;
using UnityEngine.UI;

namespace Gyro
{
    /// <summary>
    /// One dot a page; the current page's dot is lit.
    /// </summary>
    public class PageDotsDisplay : MonoBehaviour
    {
        public Image[] dots;
        public Color activeColor = Color.white;
        public Color inactiveColor = new Color(1f, 1f, 1f, 0.3f);

        public void SetPageIndex(int index)
        {
            for (int i = 0; i < dots.Length; i++)
            {
                dots[i].color = i == index ? activeColor : inactiveColor;
            }
        }
    }
}
