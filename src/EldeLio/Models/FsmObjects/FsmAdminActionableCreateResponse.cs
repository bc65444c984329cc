/*
 * Returns the update result from creating an actionable item.
 */
using EldeLio.Models.AdminObjects;

namespace EldeLio.Models.FsmObjects
{
    public class FsmAdminActionableCreateResponse
    {
        public UpdateObjectResult Result { get; set; }
    }
}
