using EldeLio.Models.RptObjects;

namespace EldeLio.Models.RptObjects
{
    /// <summary>
    /// Set OrgContainerPKey to choose the organisation to check.
    /// </summary>
    public class OrgStatusHasAlertRequestData
    {
        public long OrgContainerPKey { get; set; }

        //If set to critical returned list will only include any account that contains at least one critical temp sensor 
        //Needs to be set to OK if we want all
        public SPointState.ETempState AlertState { get; set; }

        public bool ReturnSPointStates { get; set; }
    }
}
