/*
 * Describes an organisation's actionable item as read back, with its text, corrective action
 * categories, data range and numeric bounds.
 */
using EldeLio.Fsm;
using EldeLio.Models.AdminObjects;
using EldeLio.Utils;
using Newtonsoft.Json;

namespace EldeLio.Models.FsmObjects
{
    public class FsmAdminActionable
    {
        public string Token { get; set; }
        public long PKey { get; set; }
        public long AdminOrgMasterPkey { get; set; }
        public string DescriptionID { get; set; }
        public string CorrectiveActionCategoryID { get; set; }
        public string MinCorrectiveActionCategoryID { get; set; }
        public string DataRangeToken { get; set; }
        public int? AdminDataRangePKey { get; set; }
        public DataRange DataRange { get; set; }
        public EActionType ActionType { get; set; }
        public long DescriptionTextLinkID { get; set; }
        public string DescriptionText { get; set; }
        public long DescriptionInfoTextLinkID { get; set; }
        public string DescriptionInfoText { get; set; }
        public double MinValue { get; set; }
        public double MaxValue { get; set; }

        /// <summary>
        /// True when MaxValue exceeds MinValue, or when the two match by FloatsEqual and MaxValue
        /// is nonzero; &amp;&amp; binds before ||. For example 2 and 10 gives true, 5 and 5 true, 0
        /// and 0 false, 10 and 2 false.
        /// </summary>
        public bool HasMinMaxRange()
        {
            return MaxValue > MinValue || MaxValue.FloatsEqual(MinValue) && !MaxValue.IsZero();
        }

        public string ActionTypeDisplay { get; set; }
    }
}
