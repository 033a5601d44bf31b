using UnityEngine;

namespace Gyro
{
    /// <summary>
    /// Loads what the game places at run time.
    /// </summary>
    public static class ResourceHandler
    {
        public static PlaceholderParticle LoadParticleHit()
        {
            return new GameObject("ParticleHit").AddComponent<PlaceholderParticle>();
        }

        public static PlaceholderParticle LoadParticlePuff()
        {
            return new GameObject("ParticlePuff").AddComponent<PlaceholderParticle>();
        }
    }
}
