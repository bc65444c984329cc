/*
 * Returns the update result together with an SPointImage.
 */
using EldeLio.Utils;

namespace EldeLio.Models.AdminObjects
{
    public class SPointImageUpdateResponse
    {
        public UpdateObjectResult Result { get; set; }
        public SPointImage Image { get; set; }
    }
}
