/*
 * One row of a 24-hour unit audit grid, all string columns: a time, U1 to U6 values, status and
 * corrective action text; marked Serializable.
 */
using System;

namespace EldeLio.Models.GridObjects
{
    [Serializable]
    public class UnitAudit24HourGridItem
    {
        public string Time { get; set; }
        public string U1 { get; set; }
        public string U2 { get; set; }
        public string U3 { get; set; }
        public string U4 { get; set; }
        public string U5 { get; set; }
        public string U6 { get; set; }
        public string Status { get; set; }
        public string CorrAct { get; set; }
    }
}
