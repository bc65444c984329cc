/*
 * Query options for fetching SmiProfiles. A new instance asks for selectable profiles only and
 * leaves tests out unless ReturnTests is set.
 */
namespace EldeLio.Models.AdminObjects
{
    public class SmiProfilesRequestData
    {
        public long AdminOrgMasterPKey { get; set; }
        public long AccountContainerPkey { get; set; }
        public bool SelectableOnly { get; set; }
        public bool ReturnTests { get; set; }

        public SmiProfilesRequestData()
        {
            SelectableOnly = true;
            ReturnTests = false;
        }
    }
}
