/*
 * Per-account totals of gateways and SPoints, and how many of each are in alert, keyed by the
 * account container's key.
 */
using System;

namespace EldeLio.Models.GridObjects
{
    public class NetworkHealthByAccount
    {
        public Int64 AccountContainerPKey { get; set; }

        public Int64 TotalGateways { get; set; }

        public Int64 TotalSPoints { get; set; }

        public Int64 TotalGatewayAlerts { get; set; }

        public Int64 TotalSPointAlerts { get; set; }
    }
}
