/*
 * A stored temperature record for an SPoint, with byte-coded defrost and temperature states,
 * optional battery level and group key, and a CodeReason enum of four values.
 */
using System;

namespace EldeLio.Models.RptObjects
{
    public class SPTemperature
    {
        #region properties
        public long? Pkey { get; set; }

        public long SPointPkey { get; set; }

        public DateTime? Timestamp { get; set; }

        public decimal Temperature { get; set; }

        public byte Code { get; set; }

        public byte DefrostState { get; set; }

        public byte TemperatureState { get; set; }

        public bool TempStateUsedOpHrsVal { get; set; }

        public byte? BattLevel { get; set; }

        public byte Humidity { get; set; }

        public byte TempStateDetail { get; set; }

        public int? GPointPkey { get; set; }

        public int RecordID { get; set; }

        public int TimeStampID
        {
            get
            {
                // Uses the current UTC time when Timestamp is null. The cast applies to TotalDays
                // before the multiplication, so days are truncated first and the result is whole
                // days times 1440. For example, 10.5 days after the epoch gives 10*24*60 = 14400.
                return (int) ((Timestamp??DateTime.UtcNow)- new DateTime(1970, 1, 1)).TotalDays*24*60;
            }
        }

        #endregion

            #region embedded enums
        public enum CodeReason
        {
            Initial = 0,
            Delta = 1,
            Interval = 2,
            Advertise = 3,
        }
        #endregion
    }
}
