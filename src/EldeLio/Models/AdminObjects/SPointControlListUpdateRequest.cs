/*
 * Carries the edited values of an existing control list entry, located by PKey within
 * AdminOrgMasterPkey and sent with a Token. CustomLinkID, DescriptionID and DescriptionText store
 * the result of StrUtils.Left, called with limits 50, 8 and 400. In the create request, by
 * contrast, CustomLinkID is stored exactly as given.
 */
using EldeLio.Utils;

namespace EldeLio.Models.AdminObjects
{
    public class SPointControlListUpdateRequest
    {
        private const int DescriptionIDMaxLength = 8;
        private const int DescriptionTextMaxLength = 400; //limit from the Admin.Common service
        private const int CustomLinkIDMaxLength = 50;

        public string Token { get; set; }
        public int PKey { get; set; }
        public long AdminOrgMasterPkey { get; set; }
        
        private string _customLinkID { get; set; }
        public string CustomLinkID
        {
            get
            {
                return _customLinkID;
            }
            set
            {
                _customLinkID = StrUtils.Left(value, CustomLinkIDMaxLength);
            }
        }

        private string _descriptionID { get; set; }
        public string DescriptionID
        {
            get
            {
                return _descriptionID;
            }
            set
            {
                _descriptionID = StrUtils.Left(value, DescriptionIDMaxLength);
            }
        }

        /// <summary>
        /// DescriptionTextLinkID has no counterpart in the create request and is stored without any
        /// limit.
        /// </summary>
        public long DescriptionTextLinkID { get; set; }
        private string _descriptionText { get; set; }
        public string DescriptionText
        {
            get
            {
                return _descriptionText;
            }
            set
            {
                _descriptionText = StrUtils.Left(value, DescriptionTextMaxLength);
            }
        }
        
        /// <summary>
        /// DataRangeToken and AdminDataRangePKey select the data range, as in the create request.
        /// </summary>
        public string DataRangeToken { get; set; }
        public int AdminDataRangePKey { get; set; }

        public ELanguage LanguageID { get; set; }
        public bool Enabled { get; set; }
    }
}
