/*
 * Carries the fields for creating a control list entry for an organization. DescriptionID and
 * DescriptionText store the result of StrUtils.Left, called with this class's limits of 8 and 400.
 * Every other property, CustomLinkID included, stores its value unchanged. The entry is tied to a
 * data range by AdminDataRangePKey together with DataRangeToken.
 */
using EldeLio.Utils;

namespace EldeLio.Models.AdminObjects
{
    public class SPointControlListCreateRequest
    {
        private const int DescriptionIDMaxLength = 8;
        private const int DescriptionTextMaxLength = 400; //from Admin.Common
        private const int CustomLinkIDMaxLength = 50; 
        
        public long AdminOrgMasterPkey { get; set; }
                
        /// <summary>
        /// Private auto-property backing DescriptionID; only the public setter below applies the
        /// length limit.
        /// </summary>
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
        } //for the text given to core to create the description text link id       

        public int AdminDataRangePKey { get; set; }

        /// <summary>
        /// Unique for every save action in the application
        /// </summary>
        public string DataRangeToken { get; set; }

        public ELanguage LanguageID { get; set; }

        public string CustomLinkID { get; set; }

        public bool Enabled { get; set; }

    }
}
