/*
 * Builds TimeSpans from integer counts, as in 10.Seconds(), and relates spans to the local clock:
 * FromNow adds a span to now, and ElapsedSince tells whether a span has passed since a reference
 * time.
 */
using System;

namespace Bradeto
{
    public static class TimeSpanExtensions
    {
        public static TimeSpan Seconds(this int s)
        {
            return new TimeSpan(0, 0, s);
        }

        public static TimeSpan Minutes(this int m)
        {
            return new TimeSpan(0, m, 0);
        }

        public static TimeSpan Hours(this int h)
        {
            return new TimeSpan(h, 0, 0);
        }

        public static bool ElapsedSince(this TimeSpan s, DateTime aReferenceTime)
        {
            // The check is strict: exactly at the reference time plus the span, it is still false.
            return aReferenceTime + s < DateTime.Now;
        }

        public static DateTime FromNow(this TimeSpan s)
        {
            return DateTime.Now + s;
        }
    }
}
