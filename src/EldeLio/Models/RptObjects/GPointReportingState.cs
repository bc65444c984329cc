/*
 * Flat carrier that pairs a gateway point's alerting settings with its account's notification and
 * time-zone settings and a GatewayState.
 */
namespace EldeLio.Models.RptObjects
{
    /// <summary>
    /// This is used by updateGPointReportingStates to UPDATE gpoint adminAlertReportingState 
    /// </summary>
    public class GPointReportingState
    {
        public long GpPkey { get; set; }
        public bool GpIsAlertable { get; set; }
        public string GpDescription { get; set; }
        public string GpDescriptionID { get; set; }

        public string AccBusinessName { get; set; }
        public bool AccNotificationsEnabled { get; set; }
        public bool AccAlertsReqConfirm { get; set; }
        public int AccTimeZonePkey { get; set; }

        public GatewayState GatewayState { get; set; }


        /// <summary>
        /// The GatewayState starts empty, so callers can set its fields without a null check. Its
        /// null LastUploadDate reads as NotReporting until it is filled.
        /// </summary>
        public GPointReportingState()
        {
            this.GatewayState = new GatewayState();
        }
    }
}
