/*
 * Returns a create or update result code and an error message string.
 */
using EldeLio.Models.AdminObjects;

namespace EldeLio.Models.TrObjects
{
    public class ZoneDataRangesCreateUpdateResponseData
    {
        public CreateUpdateObjectResult Result { get; set; }

        public string ErrorMessage { get; set; }
    }
}
