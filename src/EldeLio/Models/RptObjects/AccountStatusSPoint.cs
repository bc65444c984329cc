/*
 * Describes one point of an account: its device, alert state, enclosing container and last
 * temperature date, with the account's non-reporting alert time.
 */
using System;

namespace EldeLio.Models.RptObjects
{
    public class AccountStatusSPoint
    {
        public long AccContainerPkey { get; set; }
        public string BusinessName { get; set; }
        public byte AccountType { get; set; }
        public short AlertsNonReportingTime { get; set; }
        public long SPointPkey { get; set; }
        public long DeviceID { get; set; }
        public byte AlertState { get; set; }
        public DateTime LastTempDate { get; set; }
        public long ContainerID { get; set; }
        public byte ContainerType { get; set; }


        public AccountStatusSPoint()
        {
            // Starts one day after DateTime.MinValue, so subtracting up to a day from the default
            // stays inside the DateTime range.
            this.LastTempDate = DateTime.MinValue.AddDays(1);
        }
    }
}
