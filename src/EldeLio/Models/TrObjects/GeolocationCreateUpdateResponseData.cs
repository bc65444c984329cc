/*
 * Reports the outcome of a geolocation create or update: the result, the affected key and two
 * messages.
 */
using EldeLio.Models.AdminObjects;

namespace EldeLio.Models.TrObjects
{
    public class GeolocationCreateUpdateResponseData
    {
        // caution: Constructor gets executed!
        public GeolocationCreateUpdateResponseData()
        {
            // Both messages start empty rather than null, so they can be appended to or shown
            // directly.
            this.ResultMessage = "";
            this.ExceptionMessage = "";
        }
        public int UpdatedPKey { get; set; }
        public CreateUpdateObjectResult Result { get; set; }
        public string ResultMessage { get; set; }
        public string ExceptionMessage { get; set; }
    }

}
