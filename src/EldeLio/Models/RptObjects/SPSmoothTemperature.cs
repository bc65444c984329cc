/*
 * Pairs a raw reading of an SPoint with a smoothed value at one timestamp. SmoothTemperature is
 * nullable, so a row can exist before a smoothed value is set.
 */
using System;

namespace EldeLio.Models.RptObjects
{
    public class SPSmoothTemperature
    {
        #region properties
        public long PKey { get; set; }

        public long SPointPkey { get; set; }

        public DateTime TimeStamp { get; set; }

        public decimal OriginalTemperature { get; set; }

        public decimal? SmoothTemperature { get; set; }

        public int RecordID { get; set; }

        public int TimeStampID { get; set; }

        #endregion
    }
}
