/*
 * Describes one point of an account: its device, the account's non-reporting alert time and the
 * point's last upload date.
 */
using System;

namespace EldeLio.Models.RptObjects
{
    public class AccountStatusGPoint
    {
        public long ContainerPkey { get; set; }
        public string BusinessName { get; set; }
        public byte AccountType { get; set; }
        public short AlertsNonReportingTime { get; set; }
        public int GPointPkey { get; set; }
        public long DeviceID { get; set; }
        public DateTime LastUploadDate { get; set; }


        public AccountStatusGPoint ()
        {
            // Starts one day after DateTime.MinValue, so subtracting up to a day from the default
            // stays inside the DateTime range.
            this.LastUploadDate = DateTime.MinValue.AddDays(1);
        }
    }
}
