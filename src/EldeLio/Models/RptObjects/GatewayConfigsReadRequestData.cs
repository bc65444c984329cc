using System;

namespace EldeLio.Models.RptObjects
{
    // ReSharper disable once ClassNeverInstantiated.Global ..used by JSON deserializer
    public class GatewayConfigsReadRequestData
    {
        // ReSharper disable once UnusedAutoPropertyAccessor.Global ..used by JSON deserializer
        public Int64? GatewayDeviceID { get; set; }
        /// <summary>
        /// Optional bounds on LastUpdate; a null bound applies no limit on that side.
        /// </summary>
        public DateTime? FromLastUpdate { get; set; }
        public DateTime? ToLastUpdate { get; set; }
    }
}
