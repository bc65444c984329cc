/*
 * Returns one TotalByYearMonthGridItem, a single object rather than a list.
 */
using EldeLio.Models.GridObjects;

namespace EldeLio.Models.RptObjects
{
    public class TotalTempsByYearMonthReadResponse
    {
        public TotalByYearMonthGridItem TotalByYearMonthGridItems { get; set; }

    }
}
