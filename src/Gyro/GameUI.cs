using UnityEngine;

namespace Gyro
{
    public class GameUI : MonoBehaviour
    {
    }
}
