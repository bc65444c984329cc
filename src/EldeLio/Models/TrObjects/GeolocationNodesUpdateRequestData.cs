/*
 * Carries a node list to update for one geolocation key.
 */
using System.Collections.Generic;

namespace EldeLio.Models.TrObjects
{
    public class GeolocationNodesUpdateRequestData
    {
        public int GeolocationPKey { get; set; }
        public List<GeolocationNode> GeolocationNodes { get; set; }
    }
}
