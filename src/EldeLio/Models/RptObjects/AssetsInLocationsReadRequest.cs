/*
 * Request for an account's assets-in-locations data.
 */
using System;

namespace EldeLio.Models.RptObjects
{
   public class AssetsInLocationsReadRequest
    {
        public AssetsInLocationsReadRequest()
        {
            // AssetsDisplay is typed as System.Enum; AssetsDisplayValue is a separate int that is
            // not updated from it.
            AssetsDisplay = EAssetsDisplay.All;
        }
        public long AccountContainerPKey { get; set; }
        public long? LocationPKey { get; set; }
        public bool IsUnitsAtLocations { get; set; }
        public int AssetsDisplayValue { get; set; }
        public Enum AssetsDisplay { get; set; }
    }
}
