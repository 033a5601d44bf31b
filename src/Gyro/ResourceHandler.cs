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

        /// <summary>
        /// The level of Levels/Level{ID}_v{version}, not built until its Init; null without data.
        /// </summary>
        public static ILevel LoadLevel(int levelID, int levelVersion)
        {
            TextAsset file = Resources.Load<TextAsset>(string.Format("Levels/Level{0}_v{1}", levelID, levelVersion));
            if (file == null)
            {
                return null;
            }
            Level level = new GameObject("Level" + levelID).AddComponent<Level>();
            level.SetData(levelID, JsonUtility.FromJson<Level.LevelData>(file.text));
            return level;
        }
    }
}
