
/*
 * Reads control lists for one organization in a given language.
 */
namespace EldeLio.Models.AdminObjects
{
    public class SPointControlListsReadRequest
    {
        public long AdminOrgMasterPkey { get; set; }
        public ELanguage LanguageID { get; set; }
    }
}
