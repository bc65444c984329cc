/*
 * Names the geolocation to delete by its key and AdminOrgMasterPKey.
 */
namespace EldeLio.Models.TrObjects
{
    public class GeolocationDeleteRequestData
    {
        public int AdminOrgMasterPKey { get; set; }
        public int PKey { get; set; }
    }
}
