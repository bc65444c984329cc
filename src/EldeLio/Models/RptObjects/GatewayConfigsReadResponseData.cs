/*
 * Returns the GatewayConfig records for a configs read.
 */
using System.Collections.Generic;

namespace EldeLio.Models.RptObjects
{
    public class GatewayConfigsReadResponseData
    {
        public List<GatewayConfig> GatewayConfigs { get; set; }
    }
}
