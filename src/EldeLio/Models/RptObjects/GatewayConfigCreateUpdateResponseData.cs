/*
 * Outcome of a gateway config create or update, with an error message.
 */
using EldeLio.Models.AdminObjects;

namespace EldeLio.Models.RptObjects
{
    // ReSharper disable once ClassNeverInstantiated.Global ..used by JSON deserializer
    public class GatewayConfigCreateUpdateResponseData
    {
        public CreateUpdateObjectResult CreateUpdateResult {get; set;}
        public string ErrorMessage { get; set; }
        public GatewayConfigCreateUpdateResponseData()
        {
            // Starts at NotAttempted, so a response that is never set reports that no attempt was
            // made.
            CreateUpdateResult = CreateUpdateObjectResult.NotAttempted;
        }
    }
}
