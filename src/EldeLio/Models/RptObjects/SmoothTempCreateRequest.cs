/*
 * Carries SPSmoothTemperature rows to create, starting as an empty list.
 */
using System.Collections.Generic;

namespace EldeLio.Models.RptObjects
{
    public class SmoothTempCreateRequest
    {
        public List<SPSmoothTemperature> SmoothTemperatures { get; set; }
        public SmoothTempCreateRequest()
        {
            SmoothTemperatures = new List<SPSmoothTemperature>();
        }
    }
}
