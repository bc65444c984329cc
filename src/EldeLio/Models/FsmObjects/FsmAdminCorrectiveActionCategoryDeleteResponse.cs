/*
 * Returns the delete result as a public field named Result.
 */
using EldeLio.Models.AdminObjects;

namespace EldeLio.Models.FsmObjects
{
    public class FsmAdminCorrectiveActionCategoryDeleteResponse
    {
        public DeleteObjectResult Result;
    }
}
