/*
 * Returns the create result for a logging record, with an error message alongside it.
 */
using EldeLio.Models.AdminObjects;

namespace EldeLio.Models.RptObjects
{
    public class SPointLoggingCreateResponseData
    {
        public CreateObjectResult CreateResult { get; set; }
        public string ErrorMessage { get; set; }

        public SPointLoggingCreateResponseData()
        {
        }
    }
}
