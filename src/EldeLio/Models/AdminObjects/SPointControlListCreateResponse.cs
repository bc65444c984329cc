
/*
 * Create reply carrying an UpdateObjectResult, not a CreateObjectResult as
 * SPointCreateResponseData does.
 */
namespace EldeLio.Models.AdminObjects
{
    public class SPointControlListCreateResponse
    {
        public UpdateObjectResult Result { get; set; }
    }
}
