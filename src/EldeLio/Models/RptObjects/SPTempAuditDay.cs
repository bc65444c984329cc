/*
 * One day of an audit grid with an AM and a PM reading, each with its timestamp, defrost state and
 * temperature state. Every reading field is nullable, so a half-day without a reading stays null.
 */
using System;

namespace EldeLio.Models.RptObjects
{
    public class SPTempAuditDay
    {
        public byte AuditDayIndex { get; set; }

        //AM 
        public decimal? TempAM { get; set; }
        public DateTime? TempAMTimeStamp { get; set; }
        public SPointState.EDefrostState? TempAMDefrost { get; set; }
        public SPointState.ETempState? TempStateAM { get; set; }
        public SPointState.ETempStateDetail? TempStateDetailAM { get; set; }

        //PM
        public decimal? TempPM { get; set; }
        public DateTime? TempPMTimeStamp { get; set; }

        public SPointState.ETempState? TempStatePM { get; set; }
        public SPointState.ETempStateDetail? TempStateDetailPM { get; set; }
        public SPointState.EDefrostState? TempPMDefrost { get; set; }
    }
}
