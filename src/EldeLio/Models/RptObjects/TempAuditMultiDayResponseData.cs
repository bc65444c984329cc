/*
 * Returns multi-day audit points with a result code; the constructor sets only AuditPoints to an
 * empty list, so Result starts as RequestCompleted, the enum's zero value.
 */
using System.Collections.Generic;


namespace EldeLio.Models.RptObjects
{
    public class TempAuditMultiDayResponseData
    {
        public enum TempAuditMultiDayResult
        {
            RequestCompleted = 0,
            FailUnknownError = 1
        }

        public TempAuditMultiDayResponseData.TempAuditMultiDayResult Result { get; set; }
        public List<SPTempMultiDayAuditPoint> AuditPoints { get; set; }

        public TempAuditMultiDayResponseData()
        {
            this.AuditPoints = new List<SPTempMultiDayAuditPoint>();
        }
    }
}
