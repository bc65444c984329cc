/*
 * Wraps the single SPointControlList returned for a read request.
 */
namespace EldeLio.Models.AdminObjects
{
    public class SPointControlListReadResponse
    {   
        public SPointControlList SPointControlList { get; set; }
    }
}
