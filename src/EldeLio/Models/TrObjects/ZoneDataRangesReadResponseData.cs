/*
 * Returns the list of zone data ranges; it has no default value.
 */
using System.Collections.Generic;



namespace EldeLio.Models.TrObjects
{
    public class ZoneDataRangesReadResponseData
    {
        public List<ZoneDataRange> ZoneDataRanges { get; set; }
    }
}
