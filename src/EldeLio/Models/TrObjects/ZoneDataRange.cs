/*
 * Links one geolocation and zone ID to a data range, flagged as arrival or not.
 */
namespace EldeLio.Models.TrObjects
{
    public class ZoneDataRange
    {
        public int GeolocationPKey { get; set; }
        public bool IsArrival { get; set; }
        public byte ZoneID { get; set; }
        public int DataRangePKey { get; set; }
    }
}
