/*
 * Returns the node update result and any exception message text.
 */
using EldeLio.Models.AdminObjects;

namespace EldeLio.Models.TrObjects
{
    public class GeolocationNodesUpdateResponseData
    {
        public CreateUpdateObjectResult Result { get; set; }
        public string ExceptionMessage { get; set; }
    }
}
