/*
 * Holds the detail grid rows; the list has no initializer, so it may be null.
 */
using System.Collections.Generic;

using EldeLio.Models.GridObjects;

namespace EldeLio.Models.TrObjects
{
    public class UnitUtilDetailGridItemsReadResponse
    {
        public List<UnitUtilDetailGridItem> UnitUtilDetailGridItems { get; set; }
    }
}
