/*
 * Selects one account and a from/to time window for a record-count analysis.
 */
using System;

namespace EldeLio.Models.RptObjects
{
    public class RecordCountAnalysisReadRequest
    {
        public long AccountContainerPKey {get;set;}
        public DateTime FromTimestamp { get; set; }
        public DateTime ToTimestamp { get; set; }
        
        
    }
}
