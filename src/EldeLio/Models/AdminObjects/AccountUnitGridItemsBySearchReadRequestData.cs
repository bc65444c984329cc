/*
 * Search filter for unit grid rows under a parent container, by ID and description.
 */
using System;

namespace EldeLio.Models.AdminObjects
{
    public class AccountUnitGridItemsBySearchReadRequestData
    {
        public Int64 ParentContainerPKey { get; set; }
        public string DescriptionID { get; set; }
        public String Description { get; set; }
    }
}
