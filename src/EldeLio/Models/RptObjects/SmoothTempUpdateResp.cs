/*
 * Holds the UpdateObjectResult for a smooth temperature update.
 */
using EldeLio.Models.AdminObjects;

namespace EldeLio.Models.RptObjects
{
    public class SmoothTempUpdateResp
    {
        public UpdateObjectResult Result { get; set; }
        public SmoothTempUpdateResp()
        {
        }
    }
}
