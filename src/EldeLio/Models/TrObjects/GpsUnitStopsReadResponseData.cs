/*
 * Returns a list of unit stops and an error message string.
 */
using System.Collections.Generic;
using EldeLio.Models.AdminObjects;


namespace EldeLio.Models.TrObjects
{
    public class GpsUnitStopsReadResponseData
    {
        public List<UnitStop> UnitStops { get; set; }
        public string ErrorMessage  { get; set; }
    }
}
