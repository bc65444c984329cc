/*
 * Describes one exported actionable row as strings, built on ImportGridItem. It holds identifiers,
 * text, the action type, the range limits, the corrective action categories for high and low
 * readings, and extension tokens.
 */
using System;
using EldeLio.Models.BaseObjects;

namespace EldeLio.Models.ExportObjects
{
    public class ExpActionableGridItem : ImportGridItem
    {
        public String ActionableID { get; set; }
        public String Description { get; set; }
        public String OptionalInfo { get; set; }
        public String ActionType { get; set; }
        public String DataRange { get; set; }
        /// <summary>
        /// MaxValue and MinValue are text, so numeric limits are neither parsed nor compared here.
        /// </summary>
        public String MaxValue { get; set; }
        public String MinValue { get; set; }
        public String HighCorrectiveActionCategory { get; set; }
        public String LowCorrectiveActionCategory { get; set; }
        public String ExtInfo { get; set; }
        public String ExtDescriptionToken { get; set; }
        public String ExtOptionalInfoToken { get; set; }

    }
}
