/*
 * Carries one certificate to create or update. The constructor fills it with an empty certificate,
 * so it is not null before use.
 */
namespace EldeLio.Models.RptObjects
{
    public class NISTCertificateCreateUpdateRequest
    {
        public NISTCertificateCreateUpdateRequest()
        {
            NISTCertificate = new NISTCertificate();
        }

        public NISTCertificate NISTCertificate { get; set; }

    }
}
