/*
 * Names the container whose enabled extra reports are read.
 */
namespace EldeLio.Models.AdminObjects
{
    public class ContainerExtraReportsRequestData
    {
        public long ContainerPKey { get; set; }
    }
}
