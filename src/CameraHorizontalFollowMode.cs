/*
 * Enumerates horizontal camera follow modes, numbered 0 to 2 explicitly.
 */
using UnityEngine;

public enum CameraHorizontalFollowMode{
    normal = 0,
    fix    = 1,
    slow   = 2,
};
