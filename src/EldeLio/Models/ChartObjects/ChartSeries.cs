/*
 * One named chart series holding plain values and timestamped points.
 */
using System;
using System.Collections.Generic;

namespace EldeLio.Models.ChartObjects
{
    public class ChartSeries
    {
        private DateTime UnixTimestampBase = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public ChartSeries()
        {
            this.data = new List<float>();
            this.DataPoints = new List<Array>();
        }

        public string name { get; set; }
        public List<float> data { get; set; }
        public List<Array> DataPoints { get; set; }
        
        /// <summary>
        /// Stores milliseconds since the UTC base together with the value, so one day after the
        /// base gives 86,400,000. DateTime subtraction ignores Kind, so a local time is counted as
        /// if it were UTC.
        /// </summary>
        public void AddDataPoint(DateTime timestamp, double value)
        {
            // Subtracting two DateTime objects gives you a TimeSpan, which has a TotalMilliseconds property
            DataPoints.Add(new double[2] { timestamp.Subtract(UnixTimestampBase).TotalMilliseconds, value });
        }
    }
}
