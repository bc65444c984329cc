/*
 * Asks for one container's boundary stays within a from/to time window.
 */
using System;

namespace EldeLio.Models.TrObjects
{
    public class BoundaryStaysArrDepReadRequest
    {
        public long AdminContainerPKey { get; set; }
        public DateTime FromTimestamp { get; set; }
        public DateTime ToTimestamp { get; set; }
    }
}
