/*
 * Rounds each Vector2 component separately through the float Round_ extension, two decimals by
 * default.
 */
using UnityEngine;

namespace CaltaLia
{
    public static class Vector2Extensions
    {
        public static Vector2 Round_(this Vector2 vector, int decimals = 2)
        {
            return new Vector2(vector.x.Round_(decimals), vector.y.Round_(decimals));
        }
    }
}
