/*
 * Asks for one container's boundary stays whose actual arrival falls in a range.
 */
using System;

namespace EldeLio.Models.TrObjects
{
    public class BoundaryStaysReadRequest
    {
        public long AdminContainerPKey { get; set; }
        public DateTime FromActualArrival { get; set; }
        public DateTime ToActualArrival { get; set; }
    }
}
