/*
 * Carries only the DeleteObjectResult of an image delete.
 */
using EldeLio.Utils;

namespace EldeLio.Models.AdminObjects
{
    public class SPointImageDeleteResponse
    {
        public DeleteObjectResult Result { get; set; }
    }
}
