/*
 * Asks for one container's unit stops whose actual arrival falls in a window.
 */
using System;

namespace EldeLio.Models.TrObjects
{
    public class GpsUnitStopsReadRequest
    {
        public long AdminContainerPKey { get; set; }
        public DateTime ActualArrivalFromTimestamp { get; set; }
        public DateTime ActualArrivalToTimestamp { get; set; }
    }
}
