/*
 * Returns the update result from creating a corrective action category.
 */
using EldeLio.Models.AdminObjects;

namespace EldeLio.Models.FsmObjects
{
    public class FsmAdminCorrectiveActionCategoryCreateResponse
    {
        public UpdateObjectResult Result { get; set; }
    }
}
