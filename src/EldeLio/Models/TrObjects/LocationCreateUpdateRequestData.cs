/*
 * Bundles a location to create or update with its geolocation data, flagged by HasGeolocationInfo.
 */
namespace EldeLio.Models.TrObjects
{
    public class LocationCreateUpdateRequestData
    {
        // caution: Constructor gets executed!
        public LocationCreateUpdateRequestData()
        {
            // Both parts start as default instances, so the nested geolocation carries its
            // constructor defaults.
            this.Location = new Location();
            this.GeolocationCreateUpdateRequestData = new GeolocationCreateUpdateRequestData();
        }
        public Location Location { get; set; }
        public GeolocationCreateUpdateRequestData GeolocationCreateUpdateRequestData { get; set; }
        public bool HasGeolocationInfo { get; set; }
    }
}
