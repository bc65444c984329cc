using System;
using System.Collections.Generic;

namespace EldeLio.Models.RptObjects
{
    /// <summary>
    /// Filter for finding gaps between consecutive gateway uploads within the From/To window.
    /// </summary>
    public class GatewayTimeGapGridItemsReadRequest
    {
        public long? AccountContainerPKey { get; set; }
        public List<long> GatewayIDList { get; set; }
        public DateTime FromTimestamp { get; set; }
        public DateTime ToTimestamp { get; set; }
        public int GapInMinutes { get; set; }       // for example: gap is 20 min means each continuous upload is 20 min apart
        
    }
}
