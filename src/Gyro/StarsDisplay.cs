using UnityEngine;

namespace Gyro
{
    /// <summary>
    /// Shows a count of stars: the first stars are on, the others off.
    /// </summary>
    public class StarsDisplay : MonoBehaviour
    {
        public GameObject[] stars;

        public void SetNumberOfStars(int count)
        {
            for (int i = 0; i < stars.Length; i++)
            {
                stars[i].SetActive(i < count);
            }
        }
    }
}
