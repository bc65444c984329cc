/*
 * One hourly slot of an audit grid: an optional reading with its time, defrost and temperature
 * states, plus an alert key.
 */
using System;

namespace EldeLio.Models.RptObjects
{
    public class SPTempAuditHour
    {
        public byte AuditHourIndex { get; set; }

        public decimal? Temp { get; set; }
        public DateTime? TimeStamp { get; set; }
        public SPointState.EDefrostState? Defrost { get; set; }

        public SPointState.ETempState? TempState { get; set; }
        public SPointState.ETempStateDetail? TempStateDetail { get; set; }

        public long AlertPkey { get; set; }
    }
}
