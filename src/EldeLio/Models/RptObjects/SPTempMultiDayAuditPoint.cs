/*
 * One reading for an SPoint, placed at an audit date and an AuditPeriod in a multi-day audit.
 */
using System;

namespace EldeLio.Models.RptObjects
{
    public class SPTempMultiDayAuditPoint
    {
        public long SPointPkey { get; set; }

        public DateTime AuditDate { get; set; }

        public AuditPeriod AuditPeriod { get; set; }

        public SPTemperature SPTemperature { get; set; }

    }
}
