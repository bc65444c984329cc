
/*
 * Result is a public field, not a property, unlike sibling responses.
 */
namespace EldeLio.Models.AdminObjects
{
    public class SPointControlListDeleteResponse
    {
        public DeleteObjectResult Result;
    }
}
