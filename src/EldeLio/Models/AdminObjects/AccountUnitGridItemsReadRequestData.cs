/*
 * Requests the unit grid rows below the given parent container.
 */
using System;

namespace EldeLio.Models.AdminObjects
{
    public class AccountUnitGridItemsReadRequestData
    {
        public Int64 ParentContainerPKey { get; set; }
    }
}
