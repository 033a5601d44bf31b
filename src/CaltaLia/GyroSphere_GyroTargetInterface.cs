/*
 * Declares a resettable pose source contract and a contract for blending a current vector toward a
 * desired one.
 */
using UnityEngine;

namespace CaltaLia
{
    public interface ICameraPoseProvider
    {
        OrientedPoint GetPose();
        void Reset();
    }

    public interface IFollowMode
    {
        Vector3 GetIntermediateValue(Vector3 current, Vector3 desired);
    }
}
