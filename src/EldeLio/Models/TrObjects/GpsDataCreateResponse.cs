/*
 * Returns the update result of storing GPS data.
 */
using EldeLio.Models.AdminObjects;

namespace EldeLio.Models.TrObjects
{
    public class GpsDataCreateResponse
    {
        public UpdateObjectResult Result { get; set; }
    }
}
