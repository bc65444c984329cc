/*
 * Requests SPSmoothTemperature rows of one SPoint between StartTime and EndTime.
 */
using System;

namespace EldeLio.Models.RptObjects
{
    public class SmoothTempReadRequest
    {
        public long SPPkey { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
        public Boolean IncludePreviousTimeStamp { get; set; }
        public SmoothTempReadRequest()
        {
            // An unset EndTime is DateTime.MaxValue, which leaves the range open at the top;
            // StartTime defaults to DateTime.MinValue.
            EndTime = DateTime.MaxValue;
            IncludePreviousTimeStamp = true;
        }
    }
}
