/*
 * Carries a new corrective action for an organisation: its abbreviation, category ID and
 * description text, each passed through Left with its own limit in the setter.
 */
using EldeLio.Utils;

namespace EldeLio.Models.FsmObjects
{
    public class FsmAdminCorrectiveActionCreateRequest
    {
        private const int DescriptionIDMaxLength = 8;
        private const int CategoryDescriptionIDMaxLength = 8;
        /// <summary>
        /// Abbreviations are held to 5 characters, category IDs to 8 and the text to 400.
        /// </summary>
        private const int CAAbbreviationMaxLength = 5;
        private const int DescriptionTextMaxLength = 400;

        public long AdminOrgMasterPkey { get; set; }
        public byte LanguageID { get; set; }
        public string _cAbbreviation { get; set; }
        /// <summary>
        /// Null abbreviations and category IDs are stored as null; the text setter has no such
        /// check.
        /// </summary>
        public string CAAbbreviation { get { return _cAbbreviation; } set { _cAbbreviation = value == null ? null : value.Left(CAAbbreviationMaxLength); } }
        public string _categoryDescriptionID { get; set; }
        public string CategoryDescriptionID { get { return _categoryDescriptionID; } set { _categoryDescriptionID = value == null ? null : value.Left(CategoryDescriptionIDMaxLength); } }
        public string _descriptionText { get; set; }
        public string DescriptionText { get { return _descriptionText; } set { _descriptionText = value.Left(DescriptionTextMaxLength); } }
    }
}
