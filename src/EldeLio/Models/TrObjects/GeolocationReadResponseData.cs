/*
 * Returns the single geolocation that a read produced.
 */
using EldeLio.Models.AdminObjects;

namespace EldeLio.Models.TrObjects
{
    public class GeolocationReadResponseData
    {
       public Geolocation Geolocation { get; set; }
    }
}
