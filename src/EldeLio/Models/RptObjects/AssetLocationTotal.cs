using System.Collections.Generic;

using EldeLio.Models.GridObjects;

namespace EldeLio.Models.RptObjects
{
    public class AssetLocationTotal
    {
        public string LocationDescription { get; set; }
        public int TotalUnits { get; set; }
        /// <summary>
        /// Assets at a location, with their count in TotalUnits.
        /// </summary>
        public List<AssetInLocation> AssetInLocations { get; set; }
    }
}
