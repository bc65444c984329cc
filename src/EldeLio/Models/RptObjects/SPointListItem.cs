/*
 * Pairs an SPDetails with its HBContainer in one list item.
 */
using EldeLio.Models.AdminObjects;

namespace EldeLio.Models.RptObjects
{
    public class SPointListItem
    {
        public SPDetails SPDetails;
        public HBContainer Container;
        public SPointListItem()
        {
        }
    }
}
