/*
 * Wraps the SPointImage, holding image bytes and metadata, to create.
 */
using EldeLio.Utils;

namespace EldeLio.Models.AdminObjects
{
    public class SPointImageCreateRequest
    {
        public SPointImage Image { get; set; }
    }
}
