/*
 * Groups locations and location areas; both lists start null, so readers must check them before
 * iterating.
 */
using System.Collections.Generic;

namespace EldeLio.Models.TrObjects
{
    public class GeolocationOwners
    {
        public List<Location> Locations { get; set; }
        public List<LocationArea> LocationAreas { get; set; }

        public GeolocationOwners() { Locations = null; LocationAreas = null;}
    }
}
