/*
 * Describes a new data range for an org master: description, range type, optional normal and
 * caution bounds, an image index and flags. The constructor fills in defaults. The description and
 * custom units setters store StrUtils.Left of the value with fixed lengths.
 */
using EldeLio.Utils;
using System;

namespace EldeLio.Models.AdminObjects
{
    public class DataRangeCreateRequest
    {
        //const
        private const int DescriptionIDMaxLength    = 8;
        /// <summary>
        /// Lengths passed to StrUtils.Left: 400 for the description text and 20 for custom units.
        /// </summary>
        private const int DescriptionTextMaxLength  = 400;
        private const int CustomUnitsLength         = 20;
        /// <summary>
        /// Defaults are Temperature type, all bounds null, image index 3, enabled, and not allowed
        /// in transport.
        /// </summary>
        public DataRangeCreateRequest()
        {
            RangeType       = ERangeType.Temperature;
            MinValue        = null;
            MinValue        = null;
            CautionMinValue = null;
            CautionMaxValue = null;
            ImageLink       = 3;            // default value.
            Enabled         = true;         // All new Dranges start as being enabled.
            AllowInTransport = false;
        }

        public long AdminOrgMasterPkey { get; set; }
        public string DescriptionID { get; set; }
        /// <summary>
        /// Private auto-property that acts as the backing store for the length-limited
        /// DescriptionText.
        /// </summary>
        private string _descriptionText { get; set; }
        public string DescriptionText
        {
            get { return _descriptionText; }
            set { _descriptionText = StrUtils.Left(value, DescriptionTextMaxLength); }
        }
        public bool AllowInTransport { get; set; }
        public ERangeType RangeType { get; set; }

        private string _CustomUnits { get; set; }
        public string CustomUnits
        {
            get { return _CustomUnits; }
            set { _CustomUnits = StrUtils.Left(value, CustomUnitsLength); }
        }
        public float? MinValue { get; set; }
        public float? MaxValue { get; set; }
        public float? CautionMinValue { get; set; }
        public float? CautionMaxValue { get; set; }
        public Int16 ImageLink { get; set; }                    // Value of the image index to paint the bar range.
        public bool Enabled { get; set; }
        public ELanguage LanguageID { get; set; }
    }
}
