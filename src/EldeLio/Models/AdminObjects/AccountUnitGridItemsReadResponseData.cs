/*
 * Holds unit grid rows; the list starts null unless it is assigned.
 */
using System.Collections.Generic;

namespace EldeLio.Models.AdminObjects
{
    public class AccountUnitGridItemsReadResponseData
    {
        public List<AccountUnitGridItem> AccountUnitGridItems { get; set; }
    }
}
