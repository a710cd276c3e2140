/*
 * Converts between Unix seconds and DateTime against an epoch shifted into the machine's local
 * time zone, so the results are local clock times; in UTC+8, 0 maps to 08:00 on the epoch day.
 */
using UnityEngine;
using System;

namespace MimeZa
{
    public class TimeTools
    {
        public TimeTools()
        {
        }

        public static DateTime Unix2DateTime(long unixTimeStamp)
        {
            DateTime dt = new DateTime(1970, 01, 01);
            dt = TimeZone.CurrentTimeZone.ToLocalTime(dt);
            return dt.AddSeconds(unixTimeStamp);
        }

        public static long DateTime2Unix(DateTime dt)
        {
            DateTime d1 = new DateTime(1970,1,1);
            d1 = TimeZone.CurrentTimeZone.ToLocalTime(d1);
            // The cast drops any fractional part, so 1.9 seconds gives 1.
            return (long)(dt - d1).TotalSeconds;
        }

        public static long CurrentTime
        {
            get
            {
                return DateTime2Unix(DateTime.Now);
            }
        }
    }
}
