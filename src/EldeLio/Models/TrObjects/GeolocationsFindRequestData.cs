/*
 * Looks up geolocations at a coordinate, optionally within one AdminOrgMasterPKey; node loading
 * starts off.
 */
namespace EldeLio.Models.TrObjects
{
    public class GeolocationsFindRequestData
    {
        public GeolocationsFindRequestData() { HasGeolocationNodes = false; }

        // filters
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public bool HasGeolocationNodes { get; set; }
        public long? AdminOrgMasterPKey { get; set; }
    }
}
