/*
 * Returns the record key with a CreateUpdateObjectResult and any exception text from a
 * create-or-update.
 */
using EldeLio.Models.AdminObjects;

namespace EldeLio.Models.RptObjects
{
    public class UserSourceUploadCreateUpdateResponse
    {
        public long UserSourceUploadPKey { get; set; }

        public CreateUpdateObjectResult CreateUpdateResult { get; set; }

        public string ExceptionMessage { get; set; }
    }
}
