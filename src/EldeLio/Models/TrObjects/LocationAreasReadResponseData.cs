/*
 * Returns a list of location areas and a HasGeolocationNodes flag.
 */
using System.Collections.Generic;
using EldeLio.Models.AdminObjects;

namespace EldeLio.Models.TrObjects
{
    public class LocationAreasReadResponseData
    {
        public List<LocationArea> LocationAreas { get; set; }
        public bool HasGeolocationNodes { get; set; }
    }
}
