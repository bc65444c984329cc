/*
 * Returns the list of UserSourceUpload records read for a request.
 */
using System.Collections.Generic;

namespace EldeLio.Models.RptObjects
{
    public class UserSourceUploadsReadResponse
    {
        public List<UserSourceUpload> UserSourceUploads { get; set; }
    }
}
