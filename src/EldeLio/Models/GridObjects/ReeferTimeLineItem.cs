/*
 * One span of a reefer timeline for a container: its type, start and end timestamps, an optional
 * boundary stay, location and area keys, and reefer on-time in minutes.
 */
using System;

namespace EldeLio.Models.GridObjects
{
    public class ReeferTimeLineItem
    {
        public Int64 adminContainerPKey { get; set; }

        public Int64? BoundaryStayPKey { get; set; }

        public ETimeLineType TimeLineType { get; set; }

        public DateTime FromTimestamp { get; set; }

        public DateTime ToTimestamp { get; set; }

        public int? LocationPKey { get; set; }

        public int? LocationAreaPKey { get; set; }

        public double ReeferOnTimeMinutes { get; set; }
    }
}
