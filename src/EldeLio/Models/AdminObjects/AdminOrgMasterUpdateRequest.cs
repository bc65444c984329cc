/*
 * Wraps a whole AdminOrgMaster object to be written as an update.
 */
namespace EldeLio.Models.AdminObjects
{
    public class AdminOrgMasterUpdateRequest
    {
        public AdminOrgMaster AdminOrgMaster { get; set; }
    }
}
