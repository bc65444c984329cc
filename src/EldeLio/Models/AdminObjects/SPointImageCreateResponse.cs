
/*
 * Returns the create result together with the resulting SPointImage.
 */
namespace EldeLio.Models.AdminObjects
{
    public class SPointImageCreateResponse
    {
        public CreateObjectResult Result { get; set; }
        public SPointImage Image { get; set; }
    }
}
