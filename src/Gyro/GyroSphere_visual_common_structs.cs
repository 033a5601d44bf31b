/*
 * Defines sphere model identifiers and display names, plus two serializable structs of camera
 * placement values and matching per-field lerp factors.
 */
using System;
using UnityEngine;

namespace Gyro
{
    public enum GyroSphereModels
    {
        none, // Dummy value - don't use this!
        Hexadrone,
        Hornet,
        Fireball,
        SpeedRay,
        Evo,
        Nova9,
        LOCKED
    };

    public static class GyroSphereNames
    {
        public const string HORNET = "Hornet";
        public const string HEXADRONE = "Hexadrone";
        public const string FIREBALL = "Fireball";
        public const string SPEEDRAY = "SpeedRay";
        public const string EVO = "Evo";
        /// <summary>
        /// This name contains a space while the Nova9 enum member does not, so the enum's
        /// ToString() does not match it.
        /// </summary>
        public const string NOVA9 = "Nova 9";
    }

    [Serializable]
    public struct GameCameraProps
    {
        public Vector3 targetPosition;
        public float distance;
        public float angleHorizontal;
        public float angleVertical;
        public float verticalOffset;
    }

    /// <summary>
    /// Each field matches a same-named field of GameCameraProps except targetPosition, which has no
    /// factor.
    /// </summary>
    [Serializable]
    public struct GameCameraLerpFactors
    {
        public float distance;
        public float angleHorizontal;
        public float angleVertical;
        public float verticalOffset;
    }
}
