/*
 * Identifies an actionable item to delete by organisation and PKey.
 */
namespace EldeLio.Models.FsmObjects
{
    public class FsmAdminActionableDeleteRequest
    {
        public long AdminOrgMasterPkey { get; set; }
        public long PKey { get; set; }
    }
}
