/*
 * Identifies a corrective action category to delete by PKey alone.
 */
namespace EldeLio.Models.FsmObjects
{
    public class FsmAdminCorrectiveActionCategoryDeleteRequest
    {
        public long PKey { get; set; }
    }
}
