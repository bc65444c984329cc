/*
 * Reports an org master update outcome, which is NotAttempted until it is set.
 */
namespace EldeLio.Models.AdminObjects
{
    public class AdminOrgMasterUpdateResponse
    {
        public AdminOrgMasterUpdateResponse()
        {
            UpdateResult = UpdateObjectResult.NotAttempted;
        }
        public UpdateObjectResult UpdateResult { get; set; }
    }
}
