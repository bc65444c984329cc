/*
 * Asks for location areas under one AdminOrgMasterPKey, without a location filter.
 */
namespace EldeLio.Models.TrObjects
{
    public class LocationAreasAllReadRequestData
    {
        public int AdminOrgMasterPKey { get; set; }
    }
}
