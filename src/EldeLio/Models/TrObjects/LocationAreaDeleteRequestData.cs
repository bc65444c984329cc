/*
 * Names the location area to delete along with its geolocation key.
 */
namespace EldeLio.Models.TrObjects
{
    public class LocationAreaDeleteRequestData
    {
        public int AdminOrgMasterPKey { get; set; }
        public int PKey { get; set; }
        public int GeolocationPKey { get; set; }
    }
}
