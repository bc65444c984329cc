/*
 * Sends a geolocation key with the zone data ranges to create or update for it.
 */
using System.Collections.Generic;


namespace EldeLio.Models.TrObjects
{
    public class ZoneDataRangesCreateUpdateRequestData
    {
        public int GeolocationPKey { get; set; }
        public List<ZoneDataRange> ZoneDataRanges { get; set; }
    }
}
