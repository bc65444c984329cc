/*
 * Carries the fields for creating an actionable item for an organisation. Each length-limited
 * setter passes the incoming value through Left with its matching limit before storing it in the
 * public underscore property that the getter reads back.
 */
using EldeLio.Utils;
using EldeLio.Fsm;
using EldeLio.Models.AdminObjects;

namespace EldeLio.Models.FsmObjects
{
    public class FsmAdminActionableCreateRequest
    {
        /// <summary>
        /// Limits are 8 characters for the three ID fields and 400 for the two description texts.
        /// </summary>
        private const int DescriptionIDMaxLength = 8;
        private const int CorrectiveActionCategoryIDMaxLength = 8;
        private const int MinCorrectiveActionCategoryIDMaxLength = 8;
        private const int DescriptionTextMaxLength = 400;
        private const int DescriptionInfoTextMaxLength = 400;

        public long AdminOrgMasterPkey { get; set; }
        public byte LanguageID { get; set; }
        /// <summary>
        /// Backing store for DescriptionID; being public, assigning it directly stores the value
        /// without the Left limit.
        /// </summary>
        public string _descriptionID { get; set; }
        public string DescriptionID { get { return _descriptionID; } set { _descriptionID = value.Left(DescriptionIDMaxLength); } }
        public string _correctiveActionCategoryID { get; set; }
        /// <summary>
        /// A null category ID is stored as null; DescriptionID and the two text setters call Left
        /// without this null check.
        /// </summary>
        public string CorrectiveActionCategoryID { get { return _correctiveActionCategoryID; } set { _correctiveActionCategoryID = value == null ? null : value.Left(CorrectiveActionCategoryIDMaxLength); } }
        public string _minCorrectiveActionCategoryID { get; set; }
        public string MinCorrectiveActionCategoryID { get { return _minCorrectiveActionCategoryID; } set { _minCorrectiveActionCategoryID = value == null ? null : value.Left(MinCorrectiveActionCategoryIDMaxLength); } }
        public EActionType ActionType { get; set; }
        public string _descriptionText { get; set; }
        public string DescriptionText { get { return _descriptionText; } set { _descriptionText = value.Left(DescriptionTextMaxLength); } }
        public string _descriptionInfoText { get; set; }
        public string DescriptionInfoText { get { return _descriptionInfoText; } set { _descriptionInfoText = value.Left(DescriptionInfoTextMaxLength); } }
        public string DataRangeToken { get; set; }
        public int? AdminDataRangePKey { get; set; }
        public double MinValue { get; set; }
        public double MaxValue { get; set; }
    }
}
