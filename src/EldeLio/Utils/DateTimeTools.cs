/*
 * Turns timestamps into ages, labels, epoch seconds and shifted local times, nearly all as
 * stateless static helpers. Ages are measured against DateTime.UtcNow at call time, so stored
 * values are expected in UTC. The nullable-DateTime label overloads compute that age and pass the
 * TimeSpan on to the matching TimeSpan overload, which picks a day/hour or hour/minute form.
 * Account-time converters add or subtract an offset, and their TimeSpan forms wrap the result into
 * one day. The regional formatters choose day-first 24-hour output when isCelsius is true and
 * month-first 12-hour output otherwise.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using EldeLio.Models.AdminObjects;

namespace EldeLio.Utils
{
    public static class DateTimeTools
    {
        /// <summary>
        /// Age is UtcNow minus dt, so a date in the future yields a negative span; a missing date
        /// yields the fallback in minutes.
        /// </summary>
        public static TimeSpan GetDataAge(DateTime? dt, int defaultValueMins = 0)
        {
            if (dt.HasValue)
            {
                return DateTime.UtcNow - dt.Value;
            }
            return TimeSpan.FromMinutes(defaultValueMins);
        }

        public static TimeSpan GetDataAge(DateTime? dt, TimeSpan defaultValue)
        {
            if (dt.HasValue)
            {
                return DateTime.UtcNow - dt.Value;
            }
            return defaultValue;
        }

        /// <summary>
        /// Returns dt2 minus dt1, which is negative when dt2 is earlier, and zero when either date
        /// is missing.
        /// </summary>
        public static TimeSpan GetTimeDifference(DateTime? dt1, DateTime? dt2)
        {
            if (!(dt1.HasValue && dt2.HasValue)) return TimeSpan.Zero;
            return dt2.Value - dt1.Value;
        }

        /// <summary>
        /// A missing date gives "???" so the caller can tell an unknown age from one below the
        /// threshold, which gives an empty string.
        /// </summary>
        public static string GetDataAgeLabel(DateTime? dt, int minAgeMin)
        {
            string retVal = "???";

            if (dt.HasValue)
            {
                retVal = GetDataAgeLabel(DateTime.UtcNow - dt.Value, minAgeMin);
            }

            return retVal;
        }

        public static string GetDataAgeLabel(DateTime? dt, int minAgeMin, int maxNegativeMinDiff)
        {
            string retVal = "???";

            if (dt.HasValue)
            {
                retVal = GetDataAgeLabel(DateTime.UtcNow - dt.Value, minAgeMin, maxNegativeMinDiff);
            }

            return retVal;
        }

        /// <summary>
        /// Total hours are not capped at a day: 1620 minutes gives "27:00" and 125 minutes gives
        /// "02:05", while spans under minAgeMin give an empty string.
        /// </summary>
        public static string GetHoursDataAgeLabel(TimeSpan ts, int minAgeMin)
        {
            string retVal = "???";

            if (ts.TotalMinutes >= minAgeMin)
            {
                int hr = ((int)ts.TotalMinutes) / 60;
                double mins = ts.TotalMinutes % 60;
                retVal = string.Format("{0:00}:{1:00}", hr, mins);
            }
            else
            {
                retVal = "";
            }

            return retVal;
        }

        /// <summary>
        /// More than one full day gives days and hours, e.g. 30 hours gives "01:06:00"; otherwise
        /// hours and minutes, e.g. 90 minutes gives "00:01:30". Exactly one day is not more than
        /// one, so it gives "00:24:00".
        /// </summary>
        public static string GetExportDataAgeLabel(TimeSpan ts, int minAgeMin)
        {
            string retVal = "???";

            if (ts.TotalMinutes >= minAgeMin)
            {
                if (ts.TotalDays > 1)
                    retVal = string.Format("{0:00}:{1:00}:00", (int)ts.TotalDays, ts.Hours);
                else
                    retVal = string.Format("00:{0:00}:{1:00}", (int)ts.TotalHours, ts.Minutes);
            }
            else
            {
                retVal = "";
            }

            return retVal;
        }

        /// <summary>
        /// Same layout as the two-argument overload, e.g. 50 hours gives "2d 2h" and 95 minutes
        /// gives "1h 35m". Below minAgeMin, a span within maxNegativeMinDiff minutes of zero shows
        /// as zero: with limit 5, -2 minutes gives "0h 00m" and -10 minutes gives "".
        /// </summary>
        public static string GetDataAgeLabel(TimeSpan ts, int minAgeMin, int maxNegativeMinDiff)
        {
            string retVal = "???";

            if (ts.TotalMinutes >= minAgeMin)
            {
                if (ts.TotalDays > 1)
                    retVal = string.Format("{0}d {1}h", (int)ts.TotalDays, ts.Hours);
                else
                    retVal = string.Format("{0}h {1:00}m", (int)ts.TotalHours, ts.Minutes);
            }
            else
            {
                // for times which are close to zero (possibly slightly negative)
                // does not set a negative value in such a case
                if (Math.Abs(ts.TotalMinutes) <= maxNegativeMinDiff)
                    retVal = string.Format("{0}h {1:00}m", 0, 0);
                else
                    retVal = "";
            }

            return retVal;
        }

        public static string GetDataAgeLabel(TimeSpan ts, int minAgeMin)
        {
            string retVal = "???";

            if (ts.TotalMinutes >= minAgeMin)
            {
                if (ts.TotalDays > 1)
                    retVal = string.Format("{0}d {1}h", (int)ts.TotalDays, ts.Hours);
                else
                    retVal = string.Format("{0}h {1:00}m", (int)ts.TotalHours, ts.Minutes);
            }
            else
            {
                retVal = "";
            }

            return retVal;
        }

        /// <summary>
        /// A missing date is never current, while a future date has a negative age and so always
        /// counts as current.
        /// </summary>
        public static bool IsDataAgeCurrent(DateTime? dt, int maxMinutes)
        {
            bool retVal = false;

            if (dt.HasValue)
            {
                if ((DateTime.UtcNow - dt.Value).TotalMinutes <= maxMinutes)
                {
                    retVal = true;
                }
            }

            return retVal;
        }

        /// <summary>
        /// Negative seconds give times before 1970; the result is marked as UTC.
        /// </summary>
        public static DateTime EpochToUTC(int epochSeconds)
        {
            DateTime converted = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            return converted.AddSeconds(epochSeconds);
        }

        /// <summary>
        /// Fractional seconds are dropped by the cast to uint.
        /// </summary>
        public static uint GetCurrentEpoch()
        {
            DateTime epochRef = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            TimeSpan t = DateTime.UtcNow - epochRef;
            return (uint)t.TotalSeconds;
        }

        /// <summary>
        /// The date is subtracted as given, with no conversion to UTC first.
        /// </summary>
        public static uint DateToEpoch(DateTime date)
        {
            DateTime epochRef = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            TimeSpan t = date - epochRef;
            return (uint)t.TotalSeconds;
        }

        /// <summary>
        /// A missing value and DateTime.MinValue both come back as MinValue, so the sentinel is
        /// never shifted by the offset, which could otherwise throw below the minimum.
        /// </summary>
        public static DateTime UTCToAccount(DateTime? utcTime, TimeSpan utcOffset)
        {
            if (!utcTime.HasValue)
                return DateTime.MinValue;

            DateTime? dtnull = utcTime;
            if (dtnull == null || dtnull.HasValue && dtnull.GetValueOrDefault() == DateTime.MinValue)
                return DateTime.MinValue;

            return utcTime.Value + utcOffset;

        }

        /// <summary>
        /// A missing or MinValue input gives MinValue formatted with the pattern, not an empty
        /// string.
        /// </summary>
        public static string UTCToAccountString(DateTime? utcTime, TimeSpan utcOffset, string format = "g")
        {
            return UTCToAccount(utcTime, utcOffset).ToString(format);
        }

        public static DateTime AccountTimetoUTC(DateTime? accTime, TimeSpan utcOffset)
        {
            if (!accTime.HasValue)
                return DateTime.MinValue;

            DateTime? dtnull = accTime;
            if (dtnull == null || dtnull.HasValue && dtnull.GetValueOrDefault() == DateTime.MinValue)
                return DateTime.MinValue;

            return accTime.Value - utcOffset;
        }

        /// <summary>
        /// Time of day is kept within one day, e.g. 22:00 plus a 3-hour offset gives 25:00, wrapped
        /// to 01:00. TimeSpan.MinValue stays the marker for no value.
        /// </summary>
        public static TimeSpan UTCToAccount(TimeSpan? utcTime, TimeSpan utcOffset)
        {
            if (!utcTime.HasValue)
                return TimeSpan.MinValue;

            TimeSpan? tsnull = utcTime;
            if (tsnull == null || tsnull.HasValue && tsnull.GetValueOrDefault() == TimeSpan.MinValue)
                return TimeSpan.MinValue;

            TimeSpan dt = utcTime.Value + utcOffset;
            while (dt.TotalHours >= 24)
            {
                dt = dt.Add(new TimeSpan(-24, 0, 0));
            }

            while (dt.TotalHours < 0)
            {
                dt = dt.Add(new TimeSpan(24, 0, 0));
            }

            return dt;

        }

        /// <summary>
        /// Reverse of the TimeSpan form above: 01:00 with a 3-hour offset gives -02:00, wrapped to
        /// 22:00.
        /// </summary>
        public static TimeSpan AccountTimetoUTC(TimeSpan? accTime, TimeSpan utcOffset)
        {
            if (!accTime.HasValue)
                return TimeSpan.MinValue;

            TimeSpan? tsnull = accTime;
            if (tsnull == null || tsnull.HasValue && tsnull.GetValueOrDefault() == TimeSpan.MinValue)
                return TimeSpan.MinValue;

            TimeSpan dt = accTime.Value - utcOffset;
            while (dt.TotalHours >= 24)
            {
                dt = dt.Add(new TimeSpan(-24, 0, 0));
            }

            while (dt.TotalHours < 0)
            {
                dt = dt.Add(new TimeSpan(24, 0, 0));
            }

            return dt;

        }

        /// <summary>
        /// Subtracts the ticks past the last whole second, so 10:15:30.750 becomes 10:15:30 and the
        /// Kind is kept.
        /// </summary>
        public static DateTime ClearMilliseconds(DateTime dt)
        {
            return dt.AddTicks(-(dt.Ticks % TimeSpan.TicksPerSecond));
        }

        /// <summary>
        /// DateTime.MinValue and DateTime.MaxValue are both treated as sentinels meaning no date
        /// set.
        /// </summary>
        public static bool HasDate(DateTime? dtn)
        {
            if (!dtn.HasValue)
                return false;
            var dt = dtn.Value;

            if (dt.Equals(DateTime.MinValue))
                return false;

            if (dt.Equals(DateTime.MaxValue))
                return false;

            return true;
        }

        /// <summary>
        /// A null side is treated as now; UtcNow is read once per side, so two nulls can differ by
        /// a few ticks.
        /// </summary>
        public static int CompareNullableDates(DateTime? dt1, DateTime? dt2)
        {
            DateTime d1 = dt1 ?? DateTime.UtcNow;
            DateTime d2 = dt2 ?? DateTime.UtcNow;

            return d1.CompareTo(d2);
        }

        /// <summary>
        /// Reads an HHMM integer: 1345 gives 13:45, and 90 gives 0:90, which TimeSpan normalises to
        /// 01:30.
        /// </summary>
        public static TimeSpan ConvertToTimeSpan(int val)
        {
            int h = val / 100;
            int min = val % 100;

            return new TimeSpan(h, min, 0);
        }

        /// <summary>
        /// Inverse of ConvertToTimeSpan, using only the Hours and Minutes parts, so 1 day 02:30
        /// gives 230 and the day is lost.
        /// </summary>
        public static short ConvertFromTimeSpan(TimeSpan ts)
        {
            short val = (short)(ts.Hours * 100 + ts.Minutes);
            return val;
        }

        /// <summary>
        /// When no zone was found the plain UTC time is labelled "UTC". The time is printed in the
        /// current culture's default format, directly followed by the abbreviation in parentheses.
        /// </summary>
        public static string ConvertToTimeStringWithTimeZone(TimeZoneOffsetResponseData tzOffset, DateTime utcTime)
        {
            DateTime resTime;
            string timeZone;
            if (tzOffset.TzFound)
            {
                resTime = utcTime.Add(tzOffset.UTCOffset);
                timeZone = tzOffset.TzAbbrev;
            }
            else
            {
                resTime = utcTime;
                timeZone = "UTC";
            }

            return string.Format("{0}({1})", resTime, timeZone);
        }
        /// <summary>
        /// The current epoch is written into a four-byte buffer, and if the byte at index 2 or 3
        /// equals 0x1B, the value is recomputed from a moment 514 days ahead and that is returned
        /// instead.
        /// </summary>
        public static uint GetWiznet220SafeEpoch()
        {
            DateTime epochRef = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            TimeSpan t = DateTime.UtcNow - epochRef;

            uint retVal = (uint)t.TotalSeconds;

            byte[] epochBytes = new byte[4];
            retVal.UInt32ToPayloadBytes(epochBytes, 0);

            if ((epochBytes[2] == 0x1B) || (epochBytes[3] == 0x1B))
            {
                t = (DateTime.UtcNow.AddDays(514)) - epochRef;
                retVal = (uint)t.TotalSeconds;
            }

            return retVal;
        }

        /// <summary>
        /// Public and writable, so callers share one pattern; it has a space instead of a "T" and
        /// no offset.
        /// </summary>
        public static string ISOTimestampFormat = "yyyy-MM-dd HH:mm:ss";

        /// <summary>
        /// DayOfWeek runs from Sunday as 0, and adding 7 before the modulo keeps diff within 0 to
        /// 6. A Sunday with a Monday start gives (7 - 1) % 7 = 6, which goes back six days to
        /// Monday midnight.
        /// </summary>
        public static DateTime StartOfWeek(DateTime dt, DayOfWeek startOfWeek = DayOfWeek.Monday)
        {
            int diff = (7 + (dt.DayOfWeek - startOfWeek)) % 7;
            return dt.AddDays(-1 * diff).Date;
        }

        /// <summary>
        /// Stepping back seven days first lands in the previous week, and StartOfWeek then snaps
        /// back to its first day.
        /// </summary>
        public static DateTime StartOfPrevWeek(DateTime dt, DayOfWeek startOfWeek = DayOfWeek.Monday)
        {
            return StartOfWeek(dt.AddDays(-7), startOfWeek);
        }

        /// <summary>
        /// The result is built with an unspecified Kind, whatever the Kind of the input.
        /// </summary>
        public static DateTime StartOfMonth(DateTime dt)
        {
            return new DateTime(dt.Year, dt.Month, 1, 0, 0, 0);
        }

        /// <summary>
        /// For 15 March 10:00, delta is 14 days 10 hours, which leads to 1 March 00:00, then to 28
        /// or 29 February 23:59:59, and finally to 1 February.
        /// </summary>
        public static DateTime StartOfPrevMonth(DateTime dt)
        {
            // subtract 1 second to go to day before, and compute
            // beginning of the month for the prev month
            TimeSpan delta = dt - new DateTime(dt.Year, dt.Month, 1, 0, 0, 0);
            return StartOfMonth(dt.Add(-delta).AddSeconds(-1.0));
        }

        /// <summary>
        /// The date part is fixed and only the time pattern is chosen by the caller.
        /// </summary>
        public static string DateTimeToInternationalFormatString(DateTime date, string timeFormat = "HH:mm")
        {
            return date.ToString(string.Format("yyyy-MM-dd {0}", timeFormat));
        }

        public static string DateToRegionalFormatString(DateTime date, bool isCelsius)
        {
            return isCelsius ? date.ToString("dd-MM-yyyy") : date.ToString("MM/dd/yyyy");
        }

        public static string TimeToRegionalFormatString(DateTime date, bool isCelsius)
        {
            return isCelsius ? date.ToString("HH:mm") : date.ToString("hh:mm tt");
        }

        public static string TimeWithSecondsToRegionalFormatString(DateTime date, bool isCelsius)
        {
            return isCelsius ? date.ToString("HH:mm:ss") : date.ToString("hh:mm:ss tt");
        }


        /// <summary>
        /// Only the Hours, Minutes and Seconds parts are used, so whole days are ignored. A
        /// negative span has negative parts, which the DateTime constructor rejects, and that gives
        /// "N/A".
        /// </summary>
        public static string TimeToRegionalFormatString(TimeSpan time, bool isCelsius)
        {
            try
            {
                return TimeToRegionalFormatString(new DateTime(2000, 1, 1, time.Hours, time.Minutes, time.Seconds), isCelsius);
            }
            catch (Exception)
            {
                return "N/A";
            }
        }


        /// <summary>
        /// Joins the date and time from the same isCelsius choice with one space, e.g. "15-03-2024
        /// 13:45" or "03/15/2024 01:45 PM".
        /// </summary>
        public static string DateTimeToRegionalFormatString(DateTime date, bool isCelsius)
        {
            return DateToRegionalFormatString(date, isCelsius) + " " + TimeToRegionalFormatString(date, isCelsius);
        }

        public static string DateTimeWithSecondsToRegionalFormatString(DateTime date, bool isCelsius)
        {
            return DateToRegionalFormatString(date, isCelsius) + " " + TimeWithSecondsToRegionalFormatString(date, isCelsius);
        }

        /// <summary>
        /// Wraps into the range 0 to under 24 hours in steps of one day, e.g. -1 hour becomes 23:00
        /// and 49 hours becomes 01:00.
        /// </summary>
        public static TimeSpan NormalizeTime(TimeSpan ts)
        {
            while (ts.TotalHours < 0)
            {
                ts = ts.Add(new TimeSpan(24, 0, 0));
            }
            while (ts.TotalHours >= 24)
            {
                ts = ts.Add(new TimeSpan(-24, 0, 0));
            }

            return ts;
        }

        /// <summary>
        /// Counts months as 30-day blocks of hours, so 45 days gives 1.5. Missing and MinValue
        /// dates give 0, and future dates give negative ages.
        /// </summary>
        public static decimal GetMonthsAge(DateTime? dtUtc)
        {
            decimal retVal = 0.0m;
            if (!dtUtc.HasValue)
                return retVal;

            DateTime? dtnull = dtUtc;
            if (dtnull == null || dtnull.HasValue && dtnull.GetValueOrDefault() == DateTime.MinValue)
                return retVal;

            DateTime dtNow = DateTime.UtcNow;
            retVal = (decimal)dtNow.Subtract(dtUtc.Value).TotalHours /
                                         new decimal((int)24) / new decimal((int)30);

            return retVal;
        }

        /// <summary>
        /// Rounds to one decimal and uses the invariant culture, so the separator is always a
        /// period, e.g. "1.5".
        /// </summary>
        public static string GetMonthsAgeUtcLabel(DateTime? dtUtc)
        {
            return Math.Round(GetMonthsAge(dtUtc), 1).ToString(CultureInfo.InvariantCulture);
        }
    }
}
