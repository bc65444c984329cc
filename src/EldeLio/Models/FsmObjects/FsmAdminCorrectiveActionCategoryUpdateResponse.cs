/*
 * Returns the update result from updating a corrective action category.
 */
using EldeLio.Models.AdminObjects;

namespace EldeLio.Models.FsmObjects
{
    public class FsmAdminCorrectiveActionCategoryUpdateResponse
    {
        public UpdateObjectResult Result { get; set; }
    }
}
