/*
 * Rounds a float to the given number of decimals, two by default, through double-precision
 * Math.Round and back to float.
 */
using System;

namespace CaltaLia
{
    public static class FloatExtensions
    {
        public static float Round_(this float number, int decimals = 2)
        {
            return (float)Math.Round(number, decimals);
        }
    }
}
