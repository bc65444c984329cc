
/*
 * Pairs the update result with the SPoint it concerns.
 */
namespace EldeLio.Models.AdminObjects
{
    public class SPointUpdateResponseData
    {
        public UpdateObjectResult Result { get; set; }
        public SPoint SP { get; set; }
    }
}
