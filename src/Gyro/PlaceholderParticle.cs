using UnityEngine;

namespace Gyro
{
    /// <summary>
    /// Stands for a one-shot particle effect (nothing is drawn): it removes itself after lifetime.
    /// </summary>
    public class PlaceholderParticle : MonoBehaviour
    {
        public float lifetime = 1f;

        void Awake()
        {
            Destroy(gameObject, lifetime);
        }

        public void SetScale(float scale)
        {
            transform.localScale = Vector3.one * scale;
        }
    }
}
