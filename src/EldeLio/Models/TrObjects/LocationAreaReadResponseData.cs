/*
 * Returns one location area and whether geolocation info came with it.
 */
using EldeLio.Models.AdminObjects;

namespace EldeLio.Models.TrObjects
{
    public class LocationAreaReadResponseData
    {
        public LocationArea LocationArea { get; set; }
        public bool HasGeolocationInfo { get; set; }
    }
}
