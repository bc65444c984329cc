/*
 * Records one temperature peak: its highest reading, that reading's time, the peak's start and
 * end, and a processed flag. Clear resets it to sentinel values, which IsValid rejects until every
 * time is set.
 */
using System;

namespace EldeLio.Models.AdminObjects
{
    public class DefrostDetectorTempPeak
    {
        public double MaxTemp;
        public DateTime Timestamp;
        public DateTime PeakStart;
        public DateTime PeakEnd;

        public bool Processed;

        public DefrostDetectorTempPeak()
        {
            Clear();
        }

        public void Clear()
        {
            MaxTemp = -1000;
            Timestamp = DateTime.MinValue;
            // DateTime.MinValue marks a time as not yet set, and IsValid treats it that way.
            PeakStart = PeakEnd = DateTime.MinValue;
            Processed = false;
        }

        public bool IsValid()
        {
            if (PeakStart == DateTime.MinValue || PeakEnd == DateTime.MinValue)
            {
                return false;
            }
            if (Timestamp == DateTime.MinValue)
            {
                return false;
            }
            TimeSpan ts = PeakEnd - PeakStart;
            // Both bounds are exclusive, so a peak of exactly 5 or 90 minutes is invalid.
            return ts.TotalMinutes > 5 && ts.TotalMinutes < 90;
        }

        public int GetDurationMin()
        {
            TimeSpan ts = PeakEnd - PeakStart;
            // The cast truncates, so a 12.9-minute peak returns 12.
            return (int)ts.TotalMinutes;
        }
    }
}
