/*
 * Reports a location area create or update: the result, any exception text, and the keys of the
 * saved area and its geolocation.
 */
using EldeLio.Models.AdminObjects;

namespace EldeLio.Models.TrObjects
{
    public class LocationAreaCreateUpdateResponseData
    {
        public CreateUpdateObjectResult Result { get; set; }
        public string ExceptionMessage { get; set; }
        public int UpdatedLocationAreaPKey { get; set; }
        public int UpdatedGeolocationPKey { get; set; }
    }


}
