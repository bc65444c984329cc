/*
 * Asks for an account's Dishguard cycles between two timestamps.
 */
using System;

namespace EldeLio.Models.RptObjects
{
    public class DishguardCyclesReadRequest
    {
        public long AccountContainerPKey { get; set; }
        public DateTime FromTimestamp { get; set; }
        public DateTime ToTimestamp { get; set; }
    }
}
