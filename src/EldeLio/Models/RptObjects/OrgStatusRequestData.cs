namespace EldeLio.Models.RptObjects
{
    /// <summary>
    /// Return list of accounts for org
    /// </summary>
    public class OrgStatusRequestData
    {
        /// <summary>
        /// GetAllSystemAccounts is false unless set.
        /// </summary>
        public long OrgID { get; set; }
        public bool GetAllSystemAccounts { get; set; }

        public OrgStatusRequestData()
        {
            this.GetAllSystemAccounts = false;
        }
    }
}
