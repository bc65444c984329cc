/*
 * Sets a container's enabled extra reports; the readonly list is filled in place and its reference
 * cannot be swapped.
 */
using System;
using System.Collections.Generic;

namespace EldeLio.Models.AdminObjects
{
    public class ContainerExtraReportsSetRequestData
    {
        public long ContainerPKey { get; set; }
        public readonly List<Int16> EnabledExtraReports = new List<Int16>();    
    }
}
