/*
 * Returns the selection tree nodes together with an exception message text.
 */
using System.Collections.Generic;

namespace EldeLio.Models.TreeObjects
{
    public class AccountSelectionTreeItemReadResponse
    {
        public List<AccountSelectionTreeItem> AccountSelectionTreeItems { get; set; }
        public string ExceptionMessage { get; set; }
    }
}
