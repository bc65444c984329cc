/*
 * Returns a geolocation delete result and any exception message text.
 */
using EldeLio.Models.AdminObjects;

namespace EldeLio.Models.TrObjects
{
    public class GeolocationDeleteResponseData
    {
        public DeleteObjectResult Result { get; set; }
        public string ExceptionMessage { get; set; }
    }
}
