/*
 * Flat record that joins a gateway device's last upload time with its point's alerting flags and
 * its account's notification and time-zone settings.
 */
using System;

namespace EldeLio.Models.RptObjects
{
    public class GPointStatusData
    {
        public long DeviceID { get; set; }

        /// <summary>
        /// This panic/emergency check is applied against last file upload date
        /// </summary>
        public DateTime LastUploadDate { get; set; }

        /// <summary>
        /// Gp fields describe the gateway point and Acc fields its account. This mirrors
        /// GPointReportingState, but holds a plain upload date in place of a GatewayState.
        /// </summary>
        public long GpPkey { get; set; }
        public bool GpIsAlertable { get; set; }
        public string GpDescription { get; set; }
        public string GpDescriptionID { get; set; }

        public long AccContainer { get; set; }
        public string AccBusinessName { get; set; }
        public bool AccNotificationsEnabled { get; set; }
        public bool AccAlertsReqConfirm { get; set; }
        public int AccTimeZonePkey { get; set; }
    }
}
