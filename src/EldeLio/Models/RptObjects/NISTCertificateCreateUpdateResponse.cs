/*
 * Outcome of a certificate create-or-update, given as a single CreateUpdateObjectResult.
 */
using EldeLio.Models.AdminObjects;

namespace EldeLio.Models.RptObjects
{
    public class NISTCertificateCreateUpdateResponse
    {
        public CreateUpdateObjectResult Result { get; set; }
    }
}
