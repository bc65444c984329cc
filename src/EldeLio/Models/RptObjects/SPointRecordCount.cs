/*
 * Holds a record count for an SPoint over a date range, together with the IDs and dates of its
 * first and last records.
 */
using System;

namespace EldeLio.Models.RptObjects
{
    public class SPointRecordCount
    {
        public long SPointPkey { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public int TempRecordCount { get; set; }
        public int FirstRecordID { get; set; }
        public DateTime FirstRecordDate { get; set; }
        public int LastRecordID { get; set; }
        public DateTime LastRecordDate { get; set; }
        public SPointRecordCount ()
        {
        }
    }
}
