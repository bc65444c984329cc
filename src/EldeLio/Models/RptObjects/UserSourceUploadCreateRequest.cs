/*
 * Wraps the UserSourceUpload record to create in a request.
 */
namespace EldeLio.Models.RptObjects
{
    public class UserSourceUploadCreateRequest
    {
        public UserSourceUpload NewUserSourceUpload { get; set; }
    }
}
