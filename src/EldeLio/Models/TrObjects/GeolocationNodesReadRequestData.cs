/*
 * Asks for the nodes of the geolocation with the given key.
 */
namespace EldeLio.Models.TrObjects
{
    public class GeolocationNodesReadRequestData
    {
        // filters
        public int GeolocationPKey { get; set; }
    }

}
