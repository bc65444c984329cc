/*
 * Returns a location area delete result and any exception text.
 */
using EldeLio.Models.AdminObjects;

namespace EldeLio.Models.TrObjects
{
    public class LocationAreaDeleteResponseData
    {
        public DeleteObjectResult Result { get; set; }
        public string ExceptionMessage { get; set; }
    }
}
