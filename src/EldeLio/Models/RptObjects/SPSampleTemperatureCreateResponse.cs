/*
 * Reports the outcome of a sample create call, which is Created unless another CreateObjectResult
 * is set.
 */
using EldeLio.Models.AdminObjects;

namespace EldeLio.Models.RptObjects
{
    public class SPSampleTemperatureCreateResponse
    {
        public CreateObjectResult Result { get; set; }

        public SPSampleTemperatureCreateResponse()
        {
            Result = CreateObjectResult.Created;
        }
    }
}
