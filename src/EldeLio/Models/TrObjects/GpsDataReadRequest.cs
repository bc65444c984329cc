/*
 * Filters GPS samples by a time window, with nullable container, device and row limit filters that
 * can be left unset.
 */
using System;

namespace EldeLio.Models.TrObjects
{
    public class GpsDataReadRequest
    {
        // filters
        public DateTime TimestampFrom { get; set; }
        public DateTime TimestampTo { get; set; }
        
        // OPTIONAL FILTERS
        public long? AdminContainerPKey { get; set; }
        public long? AdminGatewayDeviceID { get; set; }
        public int? RowLimit { get; set; }
       
    }
}
