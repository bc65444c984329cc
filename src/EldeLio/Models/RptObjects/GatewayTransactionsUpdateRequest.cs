using System.Collections.Generic;

namespace EldeLio.Models.RptObjects
{
    public class GatewayTransactionsUpdateRequest
    {
        public List<long> GatewayDeviceIDs {get;set;}  // Empty list means update all waiting gateways
        /// <summary>
        /// When Mode is not set it defaults to ClearAllPending.
        /// </summary>
        public EGatewayTransactionsUpdate Mode { get; set; } = EGatewayTransactionsUpdate.ClearAllPending;
    }
}
