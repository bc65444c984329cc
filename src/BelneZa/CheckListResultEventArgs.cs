/*
 * Carries the item list to Accepted handlers; Items is the same list reference given to the
 * constructor.
 */
using System;
using System.Collections.Generic;


namespace BelneZa
{
    public class CheckListResultEventArgs : EventArgs
    {
        public List<CheckListItem> Items;

        public CheckListResultEventArgs(List<CheckListItem> items)
        {
            Items = items;
        }
    }
}
