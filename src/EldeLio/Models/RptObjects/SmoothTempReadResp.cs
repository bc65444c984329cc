/*
 * Returns SPSmoothTemperature rows, starting as an empty list.
 */
using System.Collections.Generic;

namespace EldeLio.Models.RptObjects
{
    public class SmoothTempReadResp
    {
        public List<SPSmoothTemperature> SmoothTemperatures { get; set; }
        public SmoothTempReadResp()
        {
            SmoothTemperatures = new List<SPSmoothTemperature>();
        }
    }
}
