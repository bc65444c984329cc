/*
 * Requests samples for one or more SPoints between StartDate and EndDate, with user names included
 * by default.
 */
using System;
using System.Collections.Generic;

namespace EldeLio.Models.RptObjects
{
    public class SPSampleTemperatureReadRequest
    {
        public long SPPkey { get; set; }    //deprecated - for backward compatibility

        public List<long> SpPKeys { get; set; } 

        public DateTime StartDate { get; set; }

        public DateTime EndDate { get; set; }

        public bool IncludeUserName { get; set; }

        public SPSampleTemperatureReadRequest()
        {
            SpPKeys = null;
            IncludeUserName = true;
        }

        public void AddSpPkey(long pKey)
        {
            if(SpPKeys == null)
            {
                SpPKeys = new List<long>();
            }
            SpPKeys.Add(pKey);
        }

        /// <summary>
        /// Makes SpPKeys the only key source. If no list was set, it becomes a one-item list
        /// holding SPPkey, even when SPPkey is 0. A list that is already present, even an empty
        /// one, is kept, and SPPkey is ignored.
        /// </summary>
        public void NormalizeParameters()
        {
            if (SpPKeys == null)
            {
                SpPKeys = new List<long>(1) {SPPkey}; 
            }
        }
    }
}
