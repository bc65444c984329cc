/*
 * Filters for reading yard assets: optional location and container keys, an account key, a unit
 * token and three display switches.
 */
namespace EldeLio.Models.TrObjects
{
    public class AssetsInYardReadRequest
    {
        /// <summary>
        /// All three switches start false, which matches the bool default.
        /// </summary>
        public AssetsInYardReadRequest()
        {
            DisplayInYard = false;
            DisplayInTransit = false;
            DisplayInactiveUnits = false;
        }

        public long? LocationPKey { get; set; }
        public long AccountContainerPKey { get; set; }
        public string UnitToken { get; set; }
        public long? SelectedContainerPKey { get; set; }
        public bool DisplayInYard { get; set; }
        public bool DisplayInTransit { get; set; }
        public bool DisplayInactiveUnits { get; set; }
    }
}
