
/*
 * Pairs the create result with the SPoint it concerns.
 */
namespace EldeLio.Models.AdminObjects
{
    public class SPointCreateResponseData
    {
        public CreateObjectResult Result { get;set; }
        public SPoint SP { get;set;}
    }
}
