/*
 * A corrective action of an organisation: its category ID, short abbreviation, and description
 * text with the text's link ID.
 */
using Newtonsoft.Json;

namespace EldeLio.Models.FsmObjects
{
    public class FsmAdminCorrectiveAction
    {
        public long PKey { get; set; }
        public long AdminOrgMasterPkey { get; set; }
        public string CategoryDescriptionID { get; set; }
        public string CAAbbreviation { get; set; }
        public long DescriptionTextLinkID { get; set; }
        public string DescriptionText { get; set; }
    }
}
