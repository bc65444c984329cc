/*
 * Bundles a geolocation to create or update, starting from a default instance, with flags telling
 * whether nodes and zone data ranges are included.
 */
namespace EldeLio.Models.TrObjects
{
    public class GeolocationCreateUpdateRequestData
    {
        public GeolocationCreateUpdateRequestData()
        {
            this.Geolocation = new Geolocation();
        }
        public Geolocation Geolocation { get; set; }
        public bool HasGeolocationNodes { get; set; }
        public bool HasZoneDataRanges { get; set; }
    }
}
