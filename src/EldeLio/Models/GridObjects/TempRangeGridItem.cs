/*
 * Grid row of a temperature range: outer minimum and maximum with inner caution bounds, each
 * nullable so any can be absent.
 */
using EldeLio.Utils;
using EldeLio.Models.TrObjects;

namespace EldeLio.Models.GridObjects
{
    public class TempRangeGridItem
    {
        public string DescriptionID { get; set; }
        public string Description { get; set; }

        public int? MinValue { get; set; }
        public int? CautionMinValue { get; set; }
        public int? CautionMaxValue { get; set; }
        public int? MaxValue { get; set; }
    }
}
