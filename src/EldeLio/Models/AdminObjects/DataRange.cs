using EldeLio.Utils;
using System;

namespace EldeLio.Models.AdminObjects
{
    /// <summary>
    /// Value range with optional caution bounds; null bounds are open-ended.
    /// </summary>
    public class DataRange
    {
        public DataRange()
        {
            RangeType       = ERangeType.Temperature;
            MinValue        = null;
            // MaxValue is not reset here; being a nullable property, it is already null.
            MinValue        = null;
            CautionMinValue = null;
            CautionMaxValue = null;
            // Default bar image index for new ranges.
            ImageLink       = 3;            // default value.
            Enabled         = true;         // All new Dranges start as being enabled.
            AllowInTransport = false;       // All new DRanges are not AllowInTransport enabled
        }

        /// <summary>
        /// Sent along on the range's read, update and delete requests.
        /// </summary>
        public string Token { get;  set; }
        public int PKey { get;  set; }
        public Int64 AdminOrgMasterPkey { get; set; }
        public string DescriptionID { get; set; }
        public Int64 DescriptionTextLinkID { get;   set; }         // Link to the TextMaster table. Used for legacy reasons.
        public Boolean AllowInTransport { get; set; }              // container and allowInTransport = true; return null for block colors. 
        public string DescriptionText { get; set; }                // The actual Reefer Range description.
        public ERangeType RangeType { get; set; }

        public string CustomUnits { get; set; }                    // When "Other" is selected.
        public float? MinValue { get; set; }
        public float? MaxValue { get; set; }
        public float? CautionMinValue { get; set; }
        public float? CautionMaxValue { get; set; }
        public Int16 ImageLink { get; set; }                       // Value of the image index to paint the bar range.
        public bool Enabled { get; set; }
    }
}
