/*
 * Reply to an alert-clear request, holding only the UpdateObjectResult outcome.
 */
using EldeLio.Models.AdminObjects;

namespace EldeLio.Models.RptObjects
{
    public class AlertsClearResponse
    {
        public UpdateObjectResult Result { get; set; }
    }
}
