/*
 * Holds the CreateObjectResult for a smooth temperature create.
 */
using EldeLio.Models.AdminObjects;

namespace EldeLio.Models.RptObjects
{
    public class SmoothTempCreateResp
    {
        public CreateObjectResult Result { get; set; }
        public SmoothTempCreateResp()
        {
        }
    }
}
