/*
 * Returns the new record's key, a CreateObjectResult and any exception message from the create.
 */
using EldeLio.Models.AdminObjects;

namespace EldeLio.Models.RptObjects
{
    public class UserSourceUploadCreateResponse
    {
        public long UserSourceUploadPKey { get; set; }

        public CreateObjectResult CreateResult { get; set; }

        public string ExceptionMessage { get; set; }
    }
}
