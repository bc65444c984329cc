/*
 * Asks for the areas of one location, optionally with geolocation info.
 */
namespace EldeLio.Models.TrObjects
{
    public class LocationAreasReadRequestData
    {
        public int AdminOrgMasterPKey { get; set; }
        public int LocationPKey { get; set; }
        public bool HasGeolocationInfo { get; set; }
    }
}
