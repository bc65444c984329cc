/*
 * One node of a geolocation, linked by GeolocationPKey, with coordinates, a Sequence value and its
 * own radius.
 */
namespace EldeLio.Models.TrObjects
{
    public class GeolocationNode
    {
        public int PKey { get; set; }
        public int GeolocationPKey { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public short Sequence { get; set; }
        public float Radius { get; set; }
    }
}
