using UnityEngine;

namespace Gyro
{
    public class SoundController : MonoBehaviour
    {
    }
}
