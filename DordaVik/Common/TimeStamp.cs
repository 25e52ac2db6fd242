using System;

namespace DordaVik.Common
{
    public static class TimeStamp
    {
        public static Int64 get13()
        {
            TimeSpan ts = DateTime.Now.ToUniversalTime() - new DateTime(1970, 1, 1);
            Int64 millis = (Int64)ts.TotalMilliseconds;
            return millis;
        }
        public static Int64 get10()
        {
            TimeSpan ts = DateTime.Now.ToUniversalTime() - new DateTime(1970, 1, 1);
            Int64 secondss = (Int64)ts.TotalSeconds;
            return secondss;
        }
    }
}
