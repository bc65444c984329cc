/*
 * Deletes an image by a key that is long here, although SPointImage.Pkey is int.
 */
using EldeLio.Utils;

namespace EldeLio.Models.AdminObjects
{
    public class SPointImageDeleteRequest
    {
        public long ImagePkey { get; set; }
    }
}
