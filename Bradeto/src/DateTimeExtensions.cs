/*
 * Formats and classifies DateTime values for display. ToStringDef is the base helper: it returns a
 * default text for DateTime.MinValue and MaxValue, treating them as having no date, and the
 * month-day and relative-date helpers build on it. ToDayPart sorts the hour into six day parts,
 * and NormalizeDayPart and ToDayPartString map those parts to a start hour or a label. The
 * remaining helpers give fixed formats, check due times against the local clock, or compare two
 * times with a one-hour tolerance.
 */
using System;

namespace Bradeto
{
    public static class DateTimeExtensions
    {
        public static string ToStringDef(this DateTime aDateTime, string aFormat, string aDefault)
        {
            // Only the exact extremes count as no date; MinValue plus one tick is formatted
            // normally.
            if (aDateTime == DateTime.MaxValue || aDateTime == DateTime.MinValue)
            {
                return aDefault;
            }
            else
            {
                return aDateTime.ToString(aFormat);
            }
        }

        public static string ToYearMonthDef(this DateTime aDateTime, string aDefault)
        {
            return aDateTime.ToStringDef("MMMM yyyy", aDefault);
        }

        public static string ToYearMonthDef(this DateTime aDateTime)
        {
            return aDateTime.ToStringDef("MMMM yyyy", string.Empty);
        }

        public static string ToMonthDayDef(this DateTime aDateTime, string aDefault)
        {
            // "m" is the standard month-day pattern, so the output has no year and depends on the
            // current culture.
            return aDateTime.ToStringDef("m", aDefault);
        }

        public static string ToMonthDayDef(this DateTime aDateTime)
        {
            return aDateTime.ToStringDef("m", "");
        }

        public static string ToNearbyDateString(this DateTime aDateTime, string aDefault)
        {
            // Only calendar dates are compared, so the time of day is ignored: 23:59 yesterday
            // against 00:01 today gives -1. DateTime.Today is local time.
            int lDays = (aDateTime.Date - DateTime.Today).Days;
            if (lDays == 0)
            {
                return "Today";
            }
            else if (lDays == -1)
            {
                return "Yesterday";
            }
            else if (lDays == 1)
            {
                return "Tomorrow";
            }
            else if (lDays < -60 || lDays > 60) 
            {
                // Beyond 60 days either way, the long date pattern "D" is used, which includes the
                // year; MinValue and MaxValue land here and yield aDefault.
                return aDateTime.ToStringDef("D", aDefault);
            }
            else
            {
                return aDateTime.ToMonthDayDef(aDefault);
            }
        }

        public static DateTime YearAndMonth(this DateTime aDateTime)
        {
            return new DateTime(aDateTime.Year, aDateTime.Month, 1);
        }

        public static string ToNearbyDateAndDayPartString(this DateTime aDateTime)
        {
            // The empty default means MinValue returns " Early morning": a leading space followed
            // by the day part of hour 0.
            return aDateTime.ToNearbyDateString("") + " " + aDateTime.ToDayPartString();
        }

        public static DayPart ToDayPart(this DateTime aDateTime)
        {
            // Hours 0-6 are EarlyMorning, 7-11 Morning, 12-13 LunchTime, 14-17 Afternoon, 18-19
            // SupperTime and 20-23 Evening; for example, 13:59 is LunchTime and 14:00 is
            // Afternoon.
            int lHours = aDateTime.Hour;
            if (lHours < 7)
            {
                return DayPart.EarlyMorning;
            }
            else if (lHours < 12)
            {
                return DayPart.Morning;
            }
            else if (lHours < 14)
            {
                return DayPart.LunchTime;
            }
            else if (lHours < 18)
            {
                return DayPart.Afternoon;
            }
            else if (lHours < 20)
            {
                return DayPart.SupperTime;
            }
            else
            {
                return DayPart.Evening;
            }
        }
        public static DateTime NormalizeDayPart(this DateTime aDateTime)
        {
            int lHours;
            switch (aDateTime.ToDayPart())
            {
                case DayPart.EarlyMorning:
                    lHours = 0;
                    break;
                case DayPart.Morning:
                    lHours = 8;
                    break;
                case DayPart.LunchTime:
                    lHours = 12;
                    break;
                case DayPart.Afternoon:
                    lHours = 14;
                    break;
                case DayPart.SupperTime:
                    lHours = 18;
                    break;
                case DayPart.Evening:
                    lHours = 20;
                    break;
                default:
                    throw new ArgumentException();
            }

            // Date removes the time of day before the hour is added, so 15:40 (Afternoon) becomes
            // 14:00 and 9:45 (Morning) becomes 8:00 on the same day.
            return aDateTime.Date.AddHours(lHours);
        }

        public static string ToDayPartString(this DateTime aDateTime)
        {
            switch (aDateTime.ToDayPart())
            {
                case DayPart.EarlyMorning:
                    return "Early morning";
                case DayPart.Morning:
                    return "Morning";
                case DayPart.LunchTime:
                    return "Lunch Time";
                case DayPart.Afternoon:
                    return "Afternoon";
                case DayPart.SupperTime:
                    return "Supper Time";
                case DayPart.Evening:
                    return "Evening";
                default:
                    throw new ArgumentException();
            }
        }

        public static string ToSortableString(this DateTime aDateTime)
        {
            // Every field is fixed-width and zero-padded on a 24-hour clock, so comparing the
            // strings ordinally puts them in time order.
            return aDateTime.ToString("yyyyMMdd.HHmmss");
        }

        public static bool Reached(this DateTime aDateTime)
        {
            // Compares with the local DateTime.Now; DateTime comparison ignores Kind, so a UTC
            // value is treated as if it were local.
            return DateTime.Now >= aDateTime;
        }

        public static string ToUniversalString(this DateTime aDateTime)
        {
            // No time-zone conversion takes place; the value is formatted as it is.
            return aDateTime.ToString("yyyy-MM-dd HH:mm:ss");
        }

        /// <summary>
        /// The difference must be exactly one hour to the tick: times 59 or 61 minutes apart return
        /// false.
        /// </summary>
        public static bool SameOrOneHourApart(this DateTime aDateTime, DateTime aOther)
        {
            // Times exactly one hour apart, either way, count as the same.
            if (aDateTime.Equals(aOther) || Math.Abs((aDateTime - aOther).Ticks) == TimeSpan.TicksPerHour)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
