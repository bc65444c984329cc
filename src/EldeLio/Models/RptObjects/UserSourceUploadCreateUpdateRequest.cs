/*
 * Wraps a UserSourceUpload record for a create-or-update call.
 */
namespace EldeLio.Models.RptObjects
{
    public class UserSourceUploadCreateUpdateRequest
    {
        public UserSourceUpload UserSourceUpload { get; set; }
    }
}
