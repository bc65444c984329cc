/*
 * Gives the timestamp span for reading temperature totals by year and month.
 */
using System;

namespace EldeLio.Models.RptObjects
{
    public class TotalTempsByYearMonthReadRequest
    {
        public DateTime FromTimestamp { get; set; }
        public DateTime ToTimestamp { get; set; }
     
    }
}
