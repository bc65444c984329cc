/*
 * Asks for one location area, optionally with geolocation info and zone data ranges.
 */
namespace EldeLio.Models.TrObjects
{
    public class LocationAreaReadRequestData
    {
        public int AdminOrgMasterPKey { get; set; }
        public int PKey { get; set; }
        public bool HasGeolocationInfo { get; set; }
        public bool HasZoneDataRanges { get; set; }
    }
}
