/*
 * Asks for the zone data ranges of one geolocation key.
 */
namespace EldeLio.Models.TrObjects
{
    public class ZoneDataRangesReadRequest
    {
        public int GeolocationPKey { get; set; }
    }
}
