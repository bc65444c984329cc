/*
 * Holds an SPoint and its container with one slot for each hour of the audit.
 */
namespace EldeLio.Models.RptObjects
{
    /// <summary>
    /// Represents an SPoint and its 24 hours audits
    /// </summary>
    public class SPTempHourlyAuditPoint
    {
        #region properties
        public long ContainerPkey { get; set; }

        public long SPointPkey { get; set; }

        public SPTempAuditHour[] AuditHours { get; set; }
        #endregion

        #region Constructors
        public SPTempHourlyAuditPoint(long cPkey, long spPkey)
        {
            ContainerPkey = cPkey;
            SPointPkey = spPkey;
            // The array has 24 entries that all start null, and each slot stays null until a
            // caller fills it.
            AuditHours = new SPTempAuditHour[24];
        }
        #endregion
    }
}
