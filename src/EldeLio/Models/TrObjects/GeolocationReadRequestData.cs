/*
 * Filters a single geolocation read by key and AdminOrgMasterPKey, with flags asking for nodes and
 * zone data ranges.
 */
namespace EldeLio.Models.TrObjects
{
    public class GeolocationReadRequestData
    {
        public GeolocationReadRequestData()
        {
            this.HasZoneDataRanges = false;
        }

        // filters
        public int PKey { get; set; }
        public int AdminOrgMasterPKey { get; set; }
        public bool HasGeolocationNodes { get; set; }
        public bool HasZoneDataRanges { get; set; }
    }

}
