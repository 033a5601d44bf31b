using System;

namespace CaltaLia
{
    /// <summary>
    /// A debug clock: while active, TimeUtils reads SimulatedNow instead of the real time.
    /// </summary>
    public static class TimeHack
    {
        public static bool active = false;

        public static DateTime SimulatedNow = DateTime.UtcNow;
    }
}
