using System;
using UnityEngine;

namespace Gyro
{
    /// <summary>
    /// A level piece that disappears disappearDelay seconds after the sphere first touches it;
    /// ResetTerrain shows it again for a level reset.
    /// </summary>
    public class TemporaryTerrain : MonoBehaviour
    {
        /// <summary>
        /// Raised as the piece hides, so the sphere drops its contact with it at once.
        /// </summary>
        public static event Action<Collider> OnTemporaryTerrainDisappeared;

        public float disappearDelay = 1f;

        private bool touched;

        void OnCollisionEnter(Collision collisionInfo)
        {
            if (!touched && collisionInfo.gameObject.layer == Layers.GyroSphere)
            {
                touched = true;
                Invoke("Disappear", disappearDelay);
            }
        }

        void Disappear()
        {
            gameObject.SetActive(false);
            FireTemporaryTerrainDisappeared(GetComponent<Collider>());
        }

        public void ResetTerrain()
        {
            CancelInvoke();
            touched = false;
            gameObject.SetActive(true);
        }

        private static void FireTemporaryTerrainDisappeared(Collider collider)
        {
            if (OnTemporaryTerrainDisappeared != null)
            {
                OnTemporaryTerrainDisappeared(collider);
            }
        }
    }
}
