/*
 * Tallies, for one account container, how many points of each kind are OK, in warning, critical or
 * not reporting, beside the points' totals and the total unit count.
 */
namespace EldeLio.Models.RptObjects
{
    public class AccountStatus
    {
        public long ContainerPkey { get; set; }
        public string BusinessName { get; set; }
        public byte AccountType { get; set; }
        public int TotalGPCnt;
        public int OKGPCnt;
        public int NonReportGPCnt;
        public int TotalSPCnt { get; set; }
        public int OKSPCnt { get; set; }
        public int WarningSPCnt { get; set; }
        public int CriticalSPCnt { get; set; }
        public int NonReportSPCnt { get; set; }
        public int TotalUnitCnt { get; set; }
    }
}
