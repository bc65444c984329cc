/*
 * Serializable row for a 24-hour SPoint audit grid: a time label, six SP text columns with six
 * matching alert ID columns, a status, and corrective action text. Every value is held as a string
 * ready for display.
 */
using System;

namespace EldeLio.Models.GridObjects
{
    [System.SerializableAttribute()]
    public class SPAudit24HourGridItem
    {
        public string Time { get; set; }

        public string SP1 { get; set; }

        public string SP2 { get; set; }

        public string SP3 { get; set; }

        public string SP4 { get; set; }

        public string SP5 { get; set; }

        public string SP6 { get; set; }

        public string Status { get; set; }

        public string AlertID1 { get; set; }

        public string AlertID2 { get; set; }
        
        public string AlertID3 { get; set; }

        public string AlertID4 { get; set; }

        public string AlertID5 { get; set; }

        public string AlertID6 { get; set; }

        public string CorrAct { get; set; }
    }
}
