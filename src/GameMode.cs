/*
 * Lists game modes: Unknown is -1 and the others start at 1.
 */
using UnityEngine;

public enum GameMode{
    Unknown = -1,
    Normal = 1,
    NormalWildcard = 2,
};
