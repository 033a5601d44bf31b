// Stand-in for the engine's SerializeField attribute (no engine is served here): JsonUtility honours it.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }
}
