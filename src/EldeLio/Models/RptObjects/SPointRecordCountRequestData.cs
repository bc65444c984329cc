/*
 * Requests a record count for the SPoint with key SPPkey between StartDate and EndDate.
 */
using System;

namespace EldeLio.Models.RptObjects
{
    public class SPointRecordCountRequestData
    {
        public long SPPkey { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public SPointRecordCountRequestData()
        {
        }
    }
}
