/*
 * Result of creating a gateway transaction, together with the new key.
 */
using EldeLio.Models.AdminObjects;

namespace EldeLio.Models.RptObjects
{
    public class GatewayTransactionCreateResponseData
    {
        public CreateObjectResult CreateResult { get; set; }
        public int NewGatewayTransactionPKey { get; set; }

        
        public GatewayTransactionCreateResponseData()
        {
            // The result starts as FailUnknownError, so a response that is never set reports a
            // failure.
            this.CreateResult = CreateObjectResult.FailUnknownError;
        }
    }
}
