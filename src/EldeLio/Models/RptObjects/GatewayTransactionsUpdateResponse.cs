/*
 * Result of a bulk transaction update, with RowsAffected counting the changed rows.
 */
using EldeLio.Models.AdminObjects;

namespace EldeLio.Models.RptObjects
{
    public class GatewayTransactionsUpdateResponse
    {
        public UpdateObjectResult UpdateResult { get; set; }
        public int RowsAffected { get; set; }
        
        public string ErrorMessage { get; set; }
        

        /// <summary>
        /// Starts at NotAttempted and zero rows, so an update that never runs reports nothing
        /// changed.
        /// </summary>
        public GatewayTransactionsUpdateResponse()
        {
            this.UpdateResult = UpdateObjectResult.NotAttempted;
            this.RowsAffected = 0;
        }
    }
}
