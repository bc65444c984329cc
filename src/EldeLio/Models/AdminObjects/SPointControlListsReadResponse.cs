/*
 * Returns the control lists read; the list stays null unless assigned.
 */
using System.Collections.Generic;
namespace EldeLio.Models.AdminObjects
{
    public class SPointControlListsReadResponse
    {
        public List<SPointControlList> SPointControlLists { get; set; }
    }
}
