/*
 * Requests an organisation's actionable items along with a LanguageID value.
 */
using Newtonsoft.Json;

namespace EldeLio.Models.FsmObjects
{
    public class FsmAdminActionablesReadRequest
    {
        public long AdminOrgMasterPkey { get; set; }
        public byte LanguageID { get; set; }
    }
}
