/*
 * Reports the outcome of a data range update.
 */
namespace EldeLio.Models.AdminObjects
{
    public class DataRangeUpdateResponse
    {
        public UpdateObjectResult Result { get; set; }
    }
}
