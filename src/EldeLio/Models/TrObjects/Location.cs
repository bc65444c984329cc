/*
 * A named place with an address line, a category and an account. Its geolocation is held both as a
 * key and as an optional loaded object, alongside its location areas.
 */
using System.Collections.Generic;

namespace EldeLio.Models.TrObjects
{
    public class Location
    {
        public int PKey { get; set; }
        public int AdminOrgMasterPKey { get; set; }
        public string Description { get; set; }
        public string AddressLine1 { get; set; }
        public int GeolocationPKey { get; set; }
        public Geolocation Geolocation { get; set; }
        public string CustomLink { get; set; }
        public ELocationCategory LocationCategory { get; set; }
        public long AccountContainerPKey { get; set; }

        public List<LocationArea> LocationAreas { get; set; }
    }
}
