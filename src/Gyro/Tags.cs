/*
 * Holds constant tag name strings so that each spelling is defined in one place.
 */
using UnityEngine;

namespace Gyro
{
    public static class Tags
    {
        public const string SLIPPERY = "Slippery";
        public const string PLAYER = "Player";
        public const string FINISH = "Finish";
        /// <summary>
        /// CHECKPOINTV2 and CHECKPOINT are distinct strings, matching ILevel's separate checkpoint
        /// and CheckpointV2 methods.
        /// </summary>
        public const string CHECKPOINTV2 = "CheckpointV2";
        public const string CHECKPOINT = "Checkpoint";
        public const string SPAWNPOINT = "Spawnpoint";
        public const string LEVEL_KEY = "LevelKey";
        public const string COLLECTABLE = "Collectable";
        public const string PUSHBOX = "PushBox";
        public const string PUSHBALL = "PushBall";
    }
}
