/*
 * Reports the create outcome as an UpdateObjectResult.
 */
namespace EldeLio.Models.AdminObjects
{
    public class DataRangeCreateResponse
    {
        public UpdateObjectResult Result { get; set; }
    }
}
