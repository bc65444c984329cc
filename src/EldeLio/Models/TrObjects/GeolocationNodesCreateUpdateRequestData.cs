/*
 * Carries the nodes to create or update for one geolocation key.
 */
using System.Collections.Generic;

namespace EldeLio.Models.TrObjects
{
    public class GeolocationNodesCreateUpdateRequestData
    {
        public int GeolocationPKey { get; set; }
        public List<GeolocationNode> GeolocationNodes { get; set; }
    }
}
