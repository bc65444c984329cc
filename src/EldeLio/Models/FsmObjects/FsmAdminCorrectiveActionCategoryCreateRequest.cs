/*
 * Carries a new corrective action category for an organisation, with its ID limited to 8
 * characters and its text to 400 through Left in the setters.
 */
using EldeLio.Utils;

namespace EldeLio.Models.FsmObjects
{
    public class FsmAdminCorrectiveActionCategoryCreateRequest
    {
        private const int CategoryDescriptionIDMaxLength = 8;
        private const int CategoryDescriptionTextMaxLength = 400;

        public long AdminOrgMasterPkey { get; set; }
        public byte LanguageID { get; set; }
        public string _categoryDescriptionID { get; set; }
        /// <summary>
        /// A null ID stays null; the text setter calls Left without a null check.
        /// </summary>
        public string CategoryDescriptionID { get { return _categoryDescriptionID; } set { _categoryDescriptionID = value == null ? null : value.Left(CategoryDescriptionIDMaxLength); } }
        public string _categoryDescriptionText { get; set; }
        public string CategoryDescriptionText { get { return _categoryDescriptionText; } set { _categoryDescriptionText = value.Left(CategoryDescriptionTextMaxLength); } }
    }
}
