namespace EldeLio.Models.RptObjects
{
    /// <summary>
    /// Represents an SPoint and its N daily audits
    /// </summary>
    public class SPTemp7DayAuditPoint
    {
        #region Properties
        public long SPointPkey { get; set; }

        public SPTempAuditDay[] AuditDays { get; set; }
        #endregion

        #region Constructors
        /// <summary>
        /// Always holds seven day slots, and each slot starts as null until it is filled.
        /// </summary>
        public SPTemp7DayAuditPoint(long spPkey)
        {
            SPointPkey = spPkey;
            AuditDays = new SPTempAuditDay[7];
        }
        #endregion
    }
}
