/*
 * Network-wide totals: the number of accounts, plus gateway, sensor-point and alert counts across
 * accounts, all as long.
 */
namespace EldeLio.Models.RptObjects
{
    public class NetworkHealthSummary
    {
        public long TotalAccounts {get; set;}
        public long TotalAccountGateways { get; set; }
        public long TotalAccountSPoints { get; set; }
        public long TotalAccountGatewayAlerts { get; set; }
        public long TotalAccountSPointAlerts { get; set; }
    }
}
