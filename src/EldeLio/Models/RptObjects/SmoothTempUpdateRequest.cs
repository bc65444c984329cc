/*
 * Carries SPSmoothTemperature rows to update, starting as an empty list.
 */
using System.Collections.Generic;

namespace EldeLio.Models.RptObjects
{
    public class SmoothTempUpdateRequest
    {
        public List<SPSmoothTemperature> SmoothTemperatures { get; set; }
        public SmoothTempUpdateRequest()
        {
            SmoothTemperatures = new List<SPSmoothTemperature>();
        }
    }
}
