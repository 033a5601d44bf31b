using UnityEngine;

namespace Gyro
{
    /// <summary>
    /// A sound source of a level piece; the sound controller sets its volume.
    /// </summary>
    [RequireComponent(typeof(AudioSource))]
    public class SoundEmitter : MonoBehaviour
    {
        public SoundEmitterType type;
        public AudioSource audioSource;
    }
}
