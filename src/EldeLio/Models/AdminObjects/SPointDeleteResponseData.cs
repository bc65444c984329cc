
/*
 * Pairs the delete result with the SPoint it concerns.
 */
namespace EldeLio.Models.AdminObjects
{
    public class SPointDeleteResponseData
    {
        public DeleteObjectResult Result { get; set; }
        public SPoint SP { get; set; }
    }
    
    
}
