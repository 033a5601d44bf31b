using System.Collections.Generic;
using CaltaLia;
using UnityEngine;

namespace Gyro
{
    /// <summary>
    /// The collisions the sphere is touching now, the latest one kept per collider.
    /// </summary>
    public class ActiveCollisions
    {
        private readonly Dictionary<Collider, Collision> collisions = new Dictionary<Collider, Collision>();

        /// <summary>
        /// A stay refreshes the kept collision (its contacts move); an enter adds it.
        /// </summary>
        public void TryToAddCollision(Collision collision, bool stay)
        {
            if (stay || !collisions.ContainsKey(collision.collider))
            {
                collisions[collision.collider] = collision;
            }
        }

        public void TryToRemoveCollision(Collision collision)
        {
            TryToRemoveCollisionCollider(collision.collider);
        }

        public void TryToRemoveCollisionCollider(Collider collider)
        {
            collisions.Remove(collider);
        }

        public void RemoveAllCollisions()
        {
            collisions.Clear();
        }

        public int GetCollisionsCount()
        {
            return collisions.Count;
        }

        /// <summary>
        /// Fills the given list (cleared first) with the collisions of objects on the mask's layers.
        /// </summary>
        public void GetCollisionsWithLayerMask(LayerMask mask, List<Collision> result)
        {
            result.Clear();
            foreach (Collision collision in collisions.Values)
            {
                if (Utils.IsInLayerMask(collision.gameObject.layer, mask))
                {
                    result.Add(collision);
                }
            }
        }

        public bool HasCollisionWithTag(string tag)
        {
            foreach (Collider collider in collisions.Keys)
            {
                if (collider.CompareTag(tag))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
