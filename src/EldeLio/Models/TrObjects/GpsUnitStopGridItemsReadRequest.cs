/*
 * Filters the unit stop grid by account and container keys and an actual-arrival time window.
 */
using System;

namespace EldeLio.Models.TrObjects
{
    public class GpsUnitStopGridItemsReadRequest
    {
        public long AccountContainerPKey { get; set; }
        public long AdminContainerPKey { get; set; }

        public DateTime ActualArrivalFromTimestamp { get; set; }
        public DateTime ActualArrivalToTimestamp { get; set; }
    }   
}
