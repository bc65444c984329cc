/*
 * Reports the update outcome of setting a container's extra reports.
 */
namespace EldeLio.Models.AdminObjects
{
    public class ContainerExtraReportsSetResponseData
    {
        public UpdateObjectResult Result { get; set; }
    }
}
