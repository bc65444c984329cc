/*
 * Returns the update result from updating an actionable item.
 */
using EldeLio.Models.AdminObjects;

namespace EldeLio.Models.FsmObjects
{
    public class FsmAdminActionableUpdateResponse
    {
        public UpdateObjectResult Result { get; set; }
    }
}
