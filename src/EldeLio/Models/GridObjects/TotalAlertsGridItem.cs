/*
 * Alert count and latest acknowledgement time for one adminSPointPKey.
 */
using System;

namespace EldeLio.Models.GridObjects
{
    public class TotalAlertsGridItem
    {
        public long adminSPointPKey { get; set; }
        public int TotalAlerts { get; set; }
        public DateTime MaxAckTime { get; set; }
    }
}
