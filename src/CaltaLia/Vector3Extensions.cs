/*
 * Rounds each Vector3 component separately through the float Round_ extension, two decimals by
 * default.
 */
using UnityEngine;

namespace CaltaLia
{
    public static class Vector3Extensions
    {
        public static Vector3 Round_(this Vector3 vector, int decimals = 2)
        {
            return new Vector3(vector.x.Round_(decimals), vector.y.Round_(decimals), vector.z.Round_(decimals));
        }
    }
}
