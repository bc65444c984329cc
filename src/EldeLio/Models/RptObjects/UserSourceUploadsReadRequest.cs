/*
 * Asks for the uploads of one organization, keyed by a non-nullable int.
 */
namespace EldeLio.Models.RptObjects
{
    public class UserSourceUploadsReadRequest
    {
        public int AdminOrgMasterPKey { get; set; }
    }
}
