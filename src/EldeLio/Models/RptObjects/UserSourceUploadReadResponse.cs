/*
 * Returns the single UserSourceUpload record read, null until assigned.
 */
namespace EldeLio.Models.RptObjects
{
    public class UserSourceUploadReadResponse
    {
        public UserSourceUpload UserSourceUpload { get; set; }
    }
}
