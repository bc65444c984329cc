
/*
 * Reads one control list entry by PKey and organization, in LanguageID.
 */
namespace EldeLio.Models.AdminObjects
{
    public class SPointControlListReadRequest
    {
        public int PKey { get; set; }
        public long AdminOrgMasterPkey { get; set; }
        public ELanguage LanguageID { get; set; }
    }
}
