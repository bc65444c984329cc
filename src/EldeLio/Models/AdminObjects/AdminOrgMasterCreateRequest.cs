/*
 * Creates an org master for an admin container, with a name and feature flags.
 */
namespace EldeLio.Models.AdminObjects
{
    public class AdminOrgMasterCreateRequest
    {
        public long AdminContainerPkey { get; set; }
        public string OrgName { get; set; }
        public EOrgMasterFeatures OrgMasterFeatures { get; set; }
    }
}
