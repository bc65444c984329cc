/*
 * Base for unit list rows; new items start visible and collapsed.
 */
namespace EldeLio.Models.RptObjects
{
    public class UnitsListItemBase
    {
        public bool Visible;
        public bool Expanded;

        public UnitsListItemBase()
        {
            Visible = true;
            Expanded = false;
        }
    }
}
