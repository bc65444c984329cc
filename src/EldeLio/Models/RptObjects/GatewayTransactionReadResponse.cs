/*
 * Wraps the single gateway transaction returned by a read.
 */
using EldeLio.Models.AdminObjects;

namespace EldeLio.Models.RptObjects
{
    public class GatewayTransactionReadResponse
    {
        public GatewayTransaction GatewayTransaction { get; set; }


    }
}
