/*
 * A total for one month, keyed by a DateTime YearMonth value.
 */
using System;

namespace EldeLio.Models.GridObjects
{
    public class TotalByYearMonthGridItem
    {
        public DateTime YearMonth { get; set; }
        public long Total { get; set; }
    }
}
