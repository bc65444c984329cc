/*
 * Carries an update to an existing corrective action category, selected by PKey, with the same
 * limits as creation: 8 characters for the ID and 400 for the text, applied through Left.
 */
using EldeLio.Utils;

namespace EldeLio.Models.FsmObjects
{
    public class FsmAdminCorrectiveActionCategoryUpdateRequest
    {
        private const int CategoryDescriptionIDMaxLength = 8;
        private const int CategoryDescriptionTextMaxLength = 400;

        public long PKey { get; set; }
        public long AdminOrgMasterPkey { get; set; }
        public byte LanguageID { get; set; }
        public string _categoryDescriptionID { get; set; }
        /// <summary>
        /// Null passes through unchanged here, unlike in the text setter below.
        /// </summary>
        public string CategoryDescriptionID { get { return _categoryDescriptionID; } set { _categoryDescriptionID = value == null ? null : value.Left(CategoryDescriptionIDMaxLength); } }
        public string _categoryDescriptionText { get; set; }
        public string CategoryDescriptionText { get { return _categoryDescriptionText; } set { _categoryDescriptionText = value.Left(CategoryDescriptionTextMaxLength); } }
        public long CategoryDescriptionTextLinkID { get; set; }
    }
}
