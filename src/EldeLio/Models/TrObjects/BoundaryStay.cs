/*
 * Records one stay of a container at a location or area. Planned arrival and departure may be
 * absent, while actual times and coordinates always hold values.
 */
using System;

namespace EldeLio.Models.TrObjects
{
    public class BoundaryStay
    {
        public long PKey { get; set; }
        public long AdminContainerPKey { get; set; }
        public long? AdminGatewayDeviceID { get; set; }
        public EBStayType BStayType { get; set; }
        public int? LocationPKey { get; set; }
        public int? LocationAreaPKey { get; set; }
        public DateTime? PlannedArrival { get; set; }
        public DateTime ActualArrival { get; set; }
        public DateTime? PlannedDeparture { get; set; }
        public DateTime ActualDeparture { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        /// <summary>
        /// A new stay starts as type Other until a caller sets another type.
        /// </summary>
        public BoundaryStay() { BStayType = EBStayType.Other;}
    }
}
