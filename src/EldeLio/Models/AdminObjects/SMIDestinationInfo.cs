/*
 * Pairs a container key with its display name.
 */
using EldeLio.Utils;

namespace EldeLio.Models.AdminObjects
{
    public class SMIDestinationInfo
    {
        public long ContainerPkey { get; set; }

        public string Name { get; set; }
    }
}
