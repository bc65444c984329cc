/*
 * Recursive tree node: a container with its sensor-point and gateway-point details, its system
 * state, and child trees of the same type for sub-containers.
 */
using System.Collections.Generic;
using EldeLio.Models.AdminObjects;

namespace EldeLio.Models.RptObjects
{
    public class HBContainerTree
    {
        public HBContainer HBContainer { get; set; }
        public List<SPDetails> SPointDetailsList { get; set; }
        public List<GPDetails> GPointDetailsList { get; set; }
        public List<HBContainerTree> HBSubContainerTreesList { get; set; }
        public HBSystemState SystemState { get; set; }

    }
}
