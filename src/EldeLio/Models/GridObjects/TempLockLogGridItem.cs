/*
 * Adds unit, location and formatted timestamp text to a TempLockLog for grid display.
 */
using EldeLio.Utils;
using EldeLio.Models.TrObjects;

namespace EldeLio.Models.GridObjects
{
    public class TempLockLogGridItem : TempLockLog
    {
        public string Unit { get; set; }
        public string LocationLocationArea { get; set; }
        public string TimestampDisplay { get; set; }
    }
}
