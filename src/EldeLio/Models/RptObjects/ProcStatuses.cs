/*
 * Counts of processed and unprocessed items for two data streams, source data and GPS data.
 */
using EldeLio.Models.RptObjects;

namespace EldeLio.Models.RptObjects
{
    public class ProcStatuses
    {
        public int SrcSourceDataUnProcessedCount { get; set; }
        public int SrcSourceDataProcessedCount { get; set; }
    
        public int TrGpsDataUnProcessedCount { get; set; }
        public int TrGpsDataProcessedCount { get; set; }
    }
}
