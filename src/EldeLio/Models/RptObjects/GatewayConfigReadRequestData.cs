using System;

namespace EldeLio.Models.RptObjects
{
    // ReSharper disable once ClassNeverInstantiated.Global ..used by JSON deserializer
    public class GatewayConfigReadRequestData
    {
        /// <summary>
        /// Gateway whose config is requested.
        /// </summary>
        public Int64 GatewayDeviceID { get; set; }
    }
}
