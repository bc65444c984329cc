/*
 * Result of a single transaction update. It starts at NotAttempted, and ErrorMessage carries the
 * detail text.
 */
using EldeLio.Models.AdminObjects;

namespace EldeLio.Models.RptObjects
{
    public class GatewayTransactionUpdateResponseData
    {
        public UpdateObjectResult UpdateResult { get; set; }
        public string ErrorMessage { get; set; }
        
        

        public GatewayTransactionUpdateResponseData()
        {
            this.UpdateResult = UpdateObjectResult.NotAttempted;
        }
    }
}
