/*
 * One row of a unit grid: container key, ID and description.
 */
using System;

namespace EldeLio.Models.AdminObjects
{
    public class AccountUnitGridItem
    {
        public Int64 AdminContainerPKey { get; set; }
        public string DescriptionID { get; set; }
        public String Description { get; set; }
    }
}
