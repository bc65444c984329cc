/*
 * One node of an account selection tree: key, type byte, description, parent container, optional
 * org master key, optional tree parent and a deleted flag.
 */
using System;



namespace EldeLio.Models.TreeObjects
{
    public class AccountSelectionTreeItem
    {
        public long PKey { get; set; }

        public byte Type { get; set; }

        public string Description { get; set; }

        public long ParentContainerPkey { get; set; }

        public int? AdminOrgMasterPKey { get; set; }

        public long? TreeParent { get; set; }

        public bool IsDeleted { get; set; }
    }
}
