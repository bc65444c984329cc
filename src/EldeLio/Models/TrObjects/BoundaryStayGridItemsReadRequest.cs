/*
 * Filters a boundary-stay grid read by account and container keys, an optional location, and an
 * actual-arrival time window.
 */
using System;

namespace EldeLio.Models.TrObjects
{
    public class BoundaryStayGridItemsReadRequest
    {
        public long AccountContainerPKey { get; set; }
        public long AdminContainerPKey { get; set; }

        public int? LocationPKey { get; set; }
        public DateTime ActualArrivalFromTimestamp { get; set; }
        public DateTime ActualArrivalToTimestamp { get; set; }
    }
}
