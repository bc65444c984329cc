
/*
 * Returns the update result along with an SPointProfile.
 */
namespace EldeLio.Models.AdminObjects
{
    public class SPointProfileUpdateResponse
    {
        public UpdateObjectResult Result { get; set; }
        public SPointProfile SPointProfile { get; set; }
    }
}
