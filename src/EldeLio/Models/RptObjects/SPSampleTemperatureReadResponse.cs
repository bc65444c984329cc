/*
 * Holds samples joined with user details, and the list starts empty rather than null.
 */
using System.Collections.Generic;

namespace EldeLio.Models.RptObjects
{
    public class SPSampleTemperatureReadResponse
    {
        public List<SPSampleTempAndUser> SPSampleTempsAndUsers { get; set; }

        public SPSampleTemperatureReadResponse()
        {
            SPSampleTempsAndUsers = new List<SPSampleTempAndUser>();            
        }
    }
}
