/*
 * Serializable row for a record count analysis of one SPoint over a date range. It holds how many
 * temperature records arrived, the first and last record IDs and dates with display text, the gap
 * between the IDs, records counted as lost with a percentage, records created per hour, and the
 * unit, name and hex address.
 */
using System;

namespace EldeLio.Models.GridObjects
{
    [System.SerializableAttribute()]
    public class RecordCountAnalysisGridItem
    {
        public Int64 SPointPkey { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public int TempRecordCount { get; set; }
        public int FirstRecordID { get; set; }
        public DateTime FirstRecordDate { get; set; }
        public string FirstRecordDateDisplay { get; set; }
        public int LastRecordID { get; set; }
        public DateTime LastRecordDate { get; set; }
        public string LastRecordDateDisplay { get; set; }
        public int RecordIDDifference { get; set; }
        public string Unit { get; set; }
        public string SPName { get; set; }
        public int LostRecords { get; set; }
        public decimal LostPercent { get; set; }
        public double CreatedRecsPerHr { get; set; }
        public string HexAddress { get; set; }
    }
}
