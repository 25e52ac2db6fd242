/*
 * Returns the current Unix time measured from 1970-01-01 UTC, in milliseconds (13 digits today) or
 * seconds (10 digits). Fractions are truncated.
 */
using System;

namespace DordaVik.Common
{
    public static class TimeStamp
    {
        public static Int64 get13()
        {
            TimeSpan ts = DateTime.Now.ToUniversalTime() - new DateTime(1970, 1, 1);
            return (Int64)ts.TotalMilliseconds;
        }
        public static Int64 get10()
        {
            TimeSpan ts = DateTime.Now.ToUniversalTime() - new DateTime(1970, 1, 1);
            return (Int64)ts.TotalSeconds;
        }
    }
}
