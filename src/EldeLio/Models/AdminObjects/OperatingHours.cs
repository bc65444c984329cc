/*
 * Stores one day's opening window as HHMM integers and decides whether a UTC instant falls inside
 * a seven-entry weekly schedule in a given time zone.
 */
using System;

namespace EldeLio.Models.AdminObjects
{
    public class OperatingHours
    {
        public long PKey { get; set; }
        public long adminContainerPkey { get; set; }
        public int Day { get; set; }
        public int StartTime { get; set; }
        public int EndTime { get; set; }

        public OperatingHours()
        {
            this.adminContainerPkey = 0;
            this.PKey = 0;
            this.Day = 0;
            this.StartTime = 0;
            this.EndTime = 0;
        }

        /// <summary>
        /// The array is indexed by DayOfWeek, where Sunday is 0. An unknown zone ID, a null array
        /// or fewer than seven entries end in the catch and return false.
        /// </summary>
        public static bool IsTimeInOpHours(DateTime timeUtc, OperatingHours[] operatingHours, string tZoneID)
        {
            try
            {
                bool result = false;

                TimeZoneInfo zone = TimeZoneInfo.FindSystemTimeZoneById(tZoneID);
                DateTime localTime = TimeZoneInfo.ConvertTimeFromUtc(timeUtc, zone);
                int dDay = (int)localTime.DayOfWeek;
                int rDay = 0;

                if (dDay == 0)
                    rDay = 6;
                else
                    rDay = dDay - 1;
                int sTime = localTime.Hour * 100 + localTime.Minute;

                // Today's window opens strictly after StartTime, so 09:00 misses a 900 start. An
                // end below the start spans midnight: 2200 to 0200 is checked against 2600.
                if ((operatingHours[dDay] != null) && operatingHours[dDay].StartTime < sTime)
                {
                    int eTime = operatingHours[dDay].EndTime;
                    if (operatingHours[dDay].StartTime > operatingHours[dDay].EndTime)
                        eTime = operatingHours[dDay].EndTime + 2400;
                    if (sTime <= eTime)
                        result = true;
                }
                // The previous day's overnight window covers early hours. Tuesday 01:30 gives
                // sTime 130, and Monday's 2200–0200 window ends at 200, which is above 130, so the
                // result is true.
                if (!result && (operatingHours[rDay] != null) && (operatingHours[rDay].EndTime < operatingHours[rDay].StartTime) && (operatingHours[rDay].EndTime > sTime))
                {
                    result = true;
                }


                return result;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static TimeSpan ConvertToTimeSpan(int val)
        {
            // For example, 1730 becomes "17:30" and parses as 17 hours 30 minutes.
            // ConvertFromTimeSpan reverses this and drops days and seconds.
            return TimeSpan.Parse((val / 100).ToString() + ":" + (val % 100).ToString());
        }

        public static int ConvertFromTimeSpan(TimeSpan ts)
        {
            return (ts.Hours * 100) + ts.Minutes;
        }

        public static OperatingHours[] GenerateDefaultHours()
        {
            OperatingHours[] operatingHoursToReturn = new OperatingHours[7];

            for (int i = 0; i < 7; i++)
            {
                // A start and end of 0 never match in IsTimeInOpHours, so the default schedule is
                // closed at every time.
                OperatingHours op = new OperatingHours() { PKey = 0, Day = i + 1, StartTime = 0, EndTime = 0 };
                operatingHoursToReturn[i] = op;
            }

            return operatingHoursToReturn;
        }
    }
}
