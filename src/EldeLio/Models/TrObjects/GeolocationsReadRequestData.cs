/*
 * Asks for the geolocations under one AdminOrgMasterPKey.
 */
namespace EldeLio.Models.TrObjects
{
    public class GeolocationsReadRequestData
    {
        // filters
        public int AdminOrgMasterPKey { get; set; }
    }
}
