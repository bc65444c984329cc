/*
 * Bundles a location area to save with optional geolocation data, flagged by HasGeolocationInfo.
 */
namespace EldeLio.Models.TrObjects
{
    public class LocationAreaCreateUpdateRequestData
    {
        public LocationArea LocationArea { get; set; }
        public GeolocationCreateUpdateRequestData GeolocationCreateUpdateRequestData { get; set; }
        public bool HasGeolocationInfo { get; set; }
    }
}
