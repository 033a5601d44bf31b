// Stand-in for the engine's Ray (no engine is served here): the direction is kept normalized, so the fields sit behind properties.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Ray
    {
        [SerializeField] private Vector3 m_Origin;
        [SerializeField] private Vector3 m_Direction;

        public Ray(Vector3 origin, Vector3 direction) => (m_Origin, m_Direction) = (origin, direction.normalized);

        public Vector3 origin { get => m_Origin; set => m_Origin = value; }
        public Vector3 direction { get => m_Direction; set => m_Direction = value.normalized; }

        public Vector3 GetPoint(float distance) => m_Origin + m_Direction * distance;
        public override string ToString() => $"Origin: {m_Origin}, Dir: {m_Direction}";
    }
}
