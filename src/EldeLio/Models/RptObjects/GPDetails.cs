/*
 * Bundles a gateway point with its GatewayState and its open alerts, and turns them into a
 * three-level reporting status. GetCurrentReportingState checks the alerts first and then upload
 * recency from GWState. GetCurrentReportingLabel maps that status to a fixed English label.
 * IsAcked reads the acknowledgment of the first alert.
 */
using System.Collections.Generic;
using EldeLio.Models.AdminObjects;

namespace EldeLio.Models.RptObjects
{
    public class GPDetails
    {
        public long GPointPkey { get; set; }
        public GPoint GP { get; set; }
        public GatewayState GWState { get; set; }
        public List<Alert> AlertsList { get; set; }




        /// <summary>
        /// Any alert in the list gives Critical, even when uploads are recent. GWState is read only
        /// once the list is empty, and it must not be null then.
        /// </summary>
        public GatewayState.EReportingState GetCurrentReportingState()
        {
            if ((AlertsList != null) && (AlertsList.Count > 0))
                return GatewayState.EReportingState.Critical;


            // NotReporting here means no upload in the last two hours, or no upload date at all,
            // so the point shows Warning.
            if (this.GWState.ReportingStateForProcessing == GatewayState.EStateForProcessing.NotReporting)
                return GatewayState.EReportingState.Warning;


            return GatewayState.EReportingState.OK;
        }

        /// <summary>
        /// These labels are not translated, unlike GatewaysListItem.GetGatewayReportingLabel. An
        /// open alert gives "Not reporting", while a stale upload gives only "Warning".
        /// </summary>
        public string GetCurrentReportingLabel()
        {
            string stateLabel;

            switch (GetCurrentReportingState())
            {
                case GatewayState.EReportingState.OK:
                    stateLabel = "Reporting";
                    break;

                case GatewayState.EReportingState.Warning:
                    stateLabel = "Warning";
                    break;

                case GatewayState.EReportingState.Critical:
                    stateLabel = "Not reporting";
                    break;

                default:
                    stateLabel = "Unknown";
                    break;
            }


            return stateLabel;
        }



        /// <summary>
        /// Only the first alert in the list is checked. With a null or empty list the result is
        /// false.
        /// </summary>
        public bool IsAcked
        {
            get
            {
                if ((AlertsList != null) && (AlertsList.Count > 0))
                    return AlertsList[0].AckTime != null;

                return false;
            }
        }

    }
}
