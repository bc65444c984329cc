/*
 * Filters the consecutive GPS record grid by optional account and container keys, a
 * ConsecutiveRecords count and a time window.
 */
using System;

namespace EldeLio.Models.TrObjects
{
    public class GpsStallGridItemsReadRequestData
    {
        public long? AccountContainerPKey { get; set; }
        public long? AdminContainerPKey { get; set; }

        public int ConsecutiveRecords { get; set; }
        public DateTime FromTimestamp { get; set; }
        public DateTime ToTimestamp { get; set; }
    }
}
