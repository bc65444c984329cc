/*
 * Organisation status summary: sensor-point, gateway-point and unit counts, plus the per-account
 * statuses they are summed from. The list starts empty, so it can be filled before CalculateTotals
 * adds each account's counts into the org counters.
 */
using System.Collections.Generic;
using EldeLio.Models.RptObjects;

namespace EldeLio.Models.RptObjects
{
    public class OrgStatusResponseData
    {
        public long OrgID { get; set; }

        /// <summary>
        /// Nothing here checks that a total equals its parts. For example, TotalSPCnt is summed on
        /// its own, not from OK, Warning, Critical and NonReport.
        /// </summary>
        public int TotalSPCnt { get; set; }
        public int CriticalSPCnt { get; set; }
        public int OKSPCnt { get; set; }
        public int WarningSPCnt { get; set; }
        public int NonReportSPCnt { get; set; }
       

        public int TotalGPCnt { get; set; }
        public int OKGPCnt { get; set; }
        public int NonReportGPCnt { get; set; }

        public int TotalUnitCnt { get; set; }

        public List<AccountStatus> ListAccountStatuses { get; set; }

        public OrgStatusResponseData()
        {
            ListAccountStatuses = new List<AccountStatus>();
        }

        /// <summary>
        /// Adds onto the current totals, so calling it twice double-counts.
        /// </summary>
        public void CalculateTotals()
        {
            // On a fresh object, accounts with TotalSPCnt 3 and 5 give TotalSPCnt 8. An empty list
            // leaves every counter unchanged.
            foreach(var acc in this.ListAccountStatuses)
            {
                this.TotalSPCnt += acc.TotalSPCnt;
                this.OKSPCnt += acc.OKSPCnt;
                this.WarningSPCnt += acc.WarningSPCnt;
                this.CriticalSPCnt += acc.CriticalSPCnt;

                this.NonReportSPCnt += acc.NonReportSPCnt;

                this.TotalUnitCnt += acc.TotalUnitCnt;

                this.TotalGPCnt += acc.TotalGPCnt;
                this.OKGPCnt += acc.OKGPCnt;
                this.NonReportGPCnt += acc.NonReportGPCnt;
            }
        }
    }
}
