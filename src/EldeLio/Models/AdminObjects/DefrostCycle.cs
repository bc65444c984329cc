using System;

namespace EldeLio.Models.AdminObjects
{
    /// <summary>
    /// Daily defrost window for a set point; times are HHmm shorts, so 1330 means 13:30.
    /// </summary>
    public class DefrostCycle
    {
        public long PKey { get; set; }
        public long SPointPkey { get; set; }
        public short StartTime { get; set; }
        public short EndTime { get; set; }
        public bool IsDeleted { get; set; }

        public DefrostCycle()
        {
            PKey = 0;
            SPointPkey = 0;
            StartTime = 0;
            EndTime = 0;
            IsDeleted = false;
        }

        /// <summary>
        /// Utility to calculate the difference between startTime and endTime (which are in HHmm format). 
        /// Returns 0 if start time equals end time; an end time before the start time wraps past midnight.
        /// </summary>
        /// <returns>minutes</returns>
        public int GetDurationMin()
        {
            if (StartTime == EndTime)
            {
                return 0;
            }

            // Converts HHmm to minutes since midnight; for example, 1330 gives 13*60+30 = 810.
            int startMin = (StartTime / 100) * 60 + StartTime % 100;
            int endMin = (EndTime / 100) * 60 + EndTime % 100;
            // Example: start 2300 (1380) and end 0100 (60) gives 60+1440-1380 = 120 minutes.
            if (endMin < startMin)
            {
                endMin += 24 * 60;
            }

            return endMin - startMin;
        }

        public int GetStartTimeMin()
        {
            // Same HHmm conversion; 0 gives 0, and 2359 gives 1439.
            return (StartTime / 100) * 60 + StartTime % 100;
        }

        public int GetEndTimeMin()
        {
            return (EndTime / 100) * 60 + EndTime % 100;
        }

        /// <summary>
        /// Duration in minutes between two times of day; a null time counts as midnight, and an end
        /// before the start wraps to the next day.
        /// </summary>
        public static int CalculateDuration(TimeSpan? sTime, TimeSpan? eTime)
        {
            TimeSpan startTime = new TimeSpan(0, 0, 0, 0);
            if (sTime.HasValue)
            {
                startTime = (TimeSpan)sTime;
            }
            TimeSpan endTime = new TimeSpan(0, 0, 0, 0);
            if (eTime.HasValue)
            {
                endTime = (TimeSpan)eTime;
            }
            // Same start and end
            if (startTime == endTime)
            {
                return 0;
            }

            // Add a day to the end time so that it is bigger.
            if (endTime < startTime)
            {
                endTime = endTime.Add(new TimeSpan(1, 0, 0, 0));    // adds a day
            }

            // Example: 22:00 to 02:00 becomes 26:00 minus 22:00, which is 240 minutes; seconds are
            // rounded to the nearest minute.
            return Convert.ToInt32((endTime - startTime).TotalMinutes);
        }
    }
}
