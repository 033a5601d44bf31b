/*
 * Pairs a position with a rotation as a lightweight transform. It converts points and directions
 * between its local space and world space through a unit-scale TRS matrix that is rebuilt on every
 * read. It also interpolates between two such poses.
 */
using UnityEngine;

[System.Serializable]
public struct OrientedPoint
{
    public Vector3 position;
    public Quaternion rotation;
    /// <summary>
    /// Holds a value only after localToWorldMatrix has been read; the constructors leave it zeroed.
    /// </summary>
    private Matrix4x4 _localToWorldMatrix;

    public OrientedPoint(Vector3 position, Quaternion rotation)
    {
        this.position = position;
        this.rotation = rotation;
        _localToWorldMatrix = default(Matrix4x4);
    }

    public OrientedPoint(OrientedPoint point) : this(point.position, point.rotation)
    {
    }

    public Vector3 up
    {
        get { return rotation * Vector3.up; }
        // Keeps the current forward exactly; the new up only serves as a hint for the roll.
        set { rotation.SetLookRotation(forward, value); }
    }

    public Vector3 forward
    {
        get { return rotation * Vector3.forward; }
        set { rotation.SetLookRotation(value, up); }
    }

    /// <summary>
    /// Rebuilt from position and rotation on every access, so it never goes stale; the inverse
    /// methods also invert it on every call.
    /// </summary>
    private Matrix4x4 localToWorldMatrix
    {
        get
        {
            _localToWorldMatrix.SetTRS(position, rotation, Vector3.one);
            return _localToWorldMatrix;
        }
    }

    public static OrientedPoint zero
    {
        get { return new OrientedPoint(Vector3.zero, Quaternion.identity); }
    }

    public override string ToString()
    {
        return string.Format("[OrientedPoint: position={0}, eulerAngles={1}]", position, rotation.eulerAngles);
    }

    public Vector3 TransformPoint(Vector3 position)
    {
        return localToWorldMatrix.MultiplyPoint3x4(position);
    }

    public Vector3 InverseTransformPoint(Vector3 position)
    {
        return localToWorldMatrix.inverse.MultiplyPoint3x4(position);
    }

    public Vector3 TransformDirection(Vector3 direction)
    {
        return localToWorldMatrix.MultiplyVector(direction);
    }

    public Vector3 InverseTransformDirection(Vector3 direction)
    {
        return localToWorldMatrix.inverse.MultiplyVector(direction);
    }

    public static OrientedPoint Lerp(OrientedPoint nodeA, OrientedPoint nodeB, float t)
    {
        // A t outside 0 to 1 returns a copy of the nearer endpoint. For example, t = 0.25 from
        // (0,0,0) to (4,0,0) gives the position (1,0,0).
        if (t < 0f)
            return new OrientedPoint(nodeA);
        if (t > 1f)
            return new OrientedPoint(nodeB);
        return new OrientedPoint(Vector3.Lerp(nodeA.position, nodeB.position, t), Quaternion.Lerp(nodeA.rotation, nodeB.rotation, t));
    }
}
