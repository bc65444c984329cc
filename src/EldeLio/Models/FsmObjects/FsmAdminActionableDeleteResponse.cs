/*
 * Returns the delete result; Result is a public field, not a property.
 */
using EldeLio.Models.AdminObjects;

namespace EldeLio.Models.FsmObjects
{
    public class FsmAdminActionableDeleteResponse
    {
        public DeleteObjectResult Result;
    }
}
