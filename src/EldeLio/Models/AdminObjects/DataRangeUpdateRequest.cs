/*
 * Carries the full edited state of an existing data range, found by Token, org master key and
 * PKey, along with the language of the description. It repeats the create request's defaults and
 * its StrUtils.Left lengths for the description text and custom units.
 */
using EldeLio.Utils;
using System;

namespace EldeLio.Models.AdminObjects
{
    public class DataRangeUpdateRequest
    {
        private const int DescriptionIDMaxLength = 8;
        /// <summary>
        /// These are the same 400 and 20 lengths as in the create request.
        /// </summary>
        private const int DescriptionTextMaxLength = 400;
        private const int CustomUnitsLength = 20;
        /// <summary>
        /// Constructor defaults mirror the create request: Temperature, null bounds, image 3,
        /// enabled, and not in transport.
        /// </summary>
        public DataRangeUpdateRequest()
        {
            RangeType = ERangeType.Temperature;
            MinValue = null;
            MinValue = null;
            CautionMinValue = null;
            CautionMaxValue = null;
            ImageLink = 3;            // default value.
            Enabled = true;         // All new Dranges start as being enabled.
            AllowInTransport = false;
        }

        public string Token { get; set; }
        public Int64 AdminOrgMasterPkey { get; set; }
        public Int32 PKey { get; set; }
        public string DescriptionID { get; set; }
        /// <summary>
        /// Carries the range's text link ID, which the create request does not have.
        /// </summary>
        public Int64 DescriptionTextLinkID { get; set; }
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
        public Int16 ImageLink { get; set; }
        public bool Enabled { get; set; }
        public ELanguage LanguageID { get; set; }
    }
}
