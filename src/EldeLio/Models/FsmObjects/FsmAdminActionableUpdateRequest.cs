/*
 * Carries the fields for updating an existing actionable item, selected by PKey within the
 * organisation. It keeps the same length limits as the create request, 8 characters for the ID
 * fields and 400 for the texts, applied through Left in each setter, and adds the link IDs of the
 * two description texts.
 */
using EldeLio.Utils;
using EldeLio.Fsm;

namespace EldeLio.Models.FsmObjects
{
    public class FsmAdminActionableUpdateRequest
    {
        private const int DescriptionIDMaxLength = 8;
        private const int CorrectiveActionCategoryIDMaxLength = 8;
        private const int MinCorrectiveActionCategoryIDMaxLength = 8;
        private const int DescriptionTextMaxLength = 400;
        private const int DescriptionInfoTextMaxLength = 400;

        public long PKey { get; set; }
        public long AdminOrgMasterPkey { get; set; }
        public byte LanguageID { get; set; }
        /// <summary>
        /// Public backing store read by the DescriptionID getter; a direct assignment here skips
        /// the Left limit.
        /// </summary>
        public string _descriptionID { get; set; }
        public string DescriptionID { get { return _descriptionID; } set { _descriptionID = value.Left(DescriptionIDMaxLength); } }
        public string _correctiveActionCategoryID { get; set; }
        /// <summary>
        /// Null is stored as is for both category IDs, while DescriptionID and the text setters
        /// call Left on any value.
        /// </summary>
        public string CorrectiveActionCategoryID { get { return _correctiveActionCategoryID; } set { _correctiveActionCategoryID = value == null ? null : value.Left(CorrectiveActionCategoryIDMaxLength); } }
        public string _minCorrectiveActionCategoryID { get; set; }
        public string MinCorrectiveActionCategoryID { get { return _minCorrectiveActionCategoryID; } set { _minCorrectiveActionCategoryID = value == null ? null : value.Left(MinCorrectiveActionCategoryIDMaxLength); } }
        /// <summary>
        /// The link IDs travel alongside the description and info texts they belong to.
        /// </summary>
        public long DescriptionTextLinkID { get; set; }
        public long DescriptionInfoTextLinkID { get; set; }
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
