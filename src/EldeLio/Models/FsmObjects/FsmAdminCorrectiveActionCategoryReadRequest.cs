/*
 * Requests an organisation's corrective action categories along with a LanguageID value.
 */
namespace EldeLio.Models.FsmObjects
{
    public class FsmAdminCorrectiveActionCategoryReadRequest
    {
        public long AdminOrgMasterPkey { get; set; }
        public byte LanguageID { get; set; }
    }
}
