/*
 * Response carrying the AssetInLocation rows for an assets-in-locations read.
 */
using System.Collections.Generic;

namespace EldeLio.Models.RptObjects
{
    public class AssetsInLocationsReadResponse
    {
        public List<AssetInLocation> AssetsInLocations { get; set; }
    }
}
