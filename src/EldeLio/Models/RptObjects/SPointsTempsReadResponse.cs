/*
 * Returns temperature records for SPoints, and the list is null until it is assigned.
 */
using System.Collections.Generic;

namespace EldeLio.Models.RptObjects
{
    public class SPointsTempsReadResponse
    {
        public List<SPTemperature> SPointsTemps { get; set; }  
    }
}
