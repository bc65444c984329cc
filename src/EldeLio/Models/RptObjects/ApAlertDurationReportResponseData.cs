/*
 * Response wrapper for the alert-duration report's grid rows.
 */
using System.Collections.Generic;

using EldeLio.Models.GridObjects;

namespace EldeLio.Models.RptObjects
{
    public class ApAlertDurationReportResponseData
    {
        public List<ApAlertDurationGridItem> ApAlertDurationGiList { get; set; }

        public ApAlertDurationReportResponseData()
        {
            // Created empty so a response with no rows still has a list.
            ApAlertDurationGiList = new List<ApAlertDurationGridItem>();
        }
    }
}
