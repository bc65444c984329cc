/*
 * Wraps the single certificate returned for a NISTCertificateReadRequest.
 */
namespace EldeLio.Models.RptObjects
{
    public class NISTCertificateReadResponse
    {
        public NISTCertificate NISTCertificate { get; set; }
    }
}
