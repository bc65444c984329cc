/*
 * Returns a geolocation list plus any exception message text.
 */
using System.Collections.Generic;

namespace EldeLio.Models.TrObjects
{
    public class GeolocationsReadResponseData
    {
        public List<Geolocation> Geolocations { get; set; }
        public string ExceptionMessage { get; set; }
    }
}
