/*
 * Pairs the raw import row with an SPoint. The import data starts as an empty row, and
 * ValidatedSPoint starts null.
 */
using EldeLio.Models.AdminObjects;

namespace EldeLio.Models.GridObjects
{
    public class SPointImportGridItem
    {
        public SPointImportGridItem()
        {
            ImportData = new SPointImportDataGridItem();
            ValidatedSPoint = null;
        }

        public SPointImportDataGridItem ImportData { get; set; }

        public SPoint ValidatedSPoint { get; set; }
    }
}
