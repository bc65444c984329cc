/*
 * Counts uploads, zero-record cases and no-date cases per gateway; Clear zeroes GatewayId too, so
 * the constructor sets it from sensorId after clearing.
 */
namespace EldeLio.Models.RptObjects
{
    public class WaspTotals
    {
        public long GatewayId;

        public int Uploads;
        public int ZeroRecords;
        public int NoDate;

        public void Clear()
        {
            GatewayId = 0;
            Uploads = 0;
            ZeroRecords = 0;
            NoDate = 0;
        }

        public WaspTotals(long sensorId)
        {
            Clear();
            this.GatewayId = sensorId;
        }
    }
}
