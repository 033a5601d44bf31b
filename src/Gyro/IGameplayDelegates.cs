/*
 * Declares the callback signatures for the sphere's trigger contacts with checkpoints,
 * spawnpoints, keys and collectables, and for its physical collisions, each receiving the Unity
 * collider or collision involved.
 */
using UnityEngine;

namespace Gyro
{
    public class IGameplayDelegates
    {
        public delegate void CheckpointV2Reached(Collider collider);
        public delegate void CheckpointReached(Collider collider);
        public delegate void SpawnpointReached(Collider collider);
        public delegate void KeyReached(Collider collider);
        public delegate void CollectableReached(Collider collider);
        public delegate void SphereCollision(Collision collisionInfo);
    }
}
