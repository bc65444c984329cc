/*
 * Transactions returned for a GatewayTransactionsReadRequestData filter.
 */
using System.Collections.Generic;
using EldeLio.Models.AdminObjects;

namespace EldeLio.Models.RptObjects
{
    public class GatewayTransactionsReadResponse
    {
        public List<GatewayTransaction> GatewayTransactions { get; set; }


    }
}
