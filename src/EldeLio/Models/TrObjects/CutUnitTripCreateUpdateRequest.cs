/*
 * Asks to cut a unit trip for a container and gateway device at the given end date.
 */
using System;
using EldeLio.Models.GridObjects;

namespace EldeLio.Models.TrObjects
{
    public class CutUnitTripCreateUpdateRequest
    {
        public long UnitTripPKey { get; set; }
        public long AdminContainerPKey { get; set; }
        public long AdminGatewayDeviceID { get; set; }
        public DateTime CutTripEndDate { get; set; }
    }
}
