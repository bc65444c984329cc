/*
 * Carries a new SPointLogging record in a create request.
 */
using EldeLio.Models.AdminObjects;

namespace EldeLio.Models.RptObjects
{
    public class SPointLoggingCreateRequestData
    {
        public SPointLogging NewSPointLogging { get; set; }
        public SPointLoggingCreateRequestData()
        {
        }
    }
}
