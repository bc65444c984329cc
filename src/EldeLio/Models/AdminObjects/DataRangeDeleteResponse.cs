/*
 * Returns the delete outcome in a public field rather than a property.
 */
namespace EldeLio.Models.AdminObjects
{
    public class DataRangeDeleteResponse
    {
        public DeleteObjectResult Result;
    }
}
