/*
 * Filters the GPS time-gap grid by optional account and container keys, a time window and a gap
 * size in minutes.
 */
using System;

namespace EldeLio.Models.TrObjects
{
    public class GpsTimeGapGridItemsReadRequestData
    {
        public long? AccountContainerPKey { get; set; }
        public long? AdminContainerPKey { get; set; }

        public DateTime FromTimestamp { get; set; }
        public DateTime ToTimestamp { get; set; }

        public int GapInMinutes { get; set; }
    }
}
