/*
 * Sets the unit odometer on one GPS record of a device.
 */
namespace EldeLio.Models.TrObjects
{
    public class GpsUnitOdometerUpdateRequest
    {
        public long PKey { get; set; }
        public long AdminGatewayDeviceID { get; set; }
        public double UnitOdometer { get; set; }
    }
}
