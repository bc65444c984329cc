/*
 * A corrective action category of an organisation, with its ID, description text and the link ID
 * of that text.
 */
using Newtonsoft.Json;

namespace EldeLio.Models.FsmObjects
{
    public class FsmAdminCorrectiveActionCategory
    {
        public long PKey { get; set; }
        public long AdminOrgMasterPkey { get; set; }
        public string CategoryDescriptionID { get; set; }
        public string CategoryDescriptionText { get; set; }
        public long CategoryDescriptionTextLinkID { get; set; }
    }
}
