/*
 * Describes one actionable row of an import grid on top of ImportGridItem. All its columns,
 * including MaxValue, MinValue and DataRange, are strings, so numeric limits arrive as unparsed
 * text and no range check happens here.
 */
using EldeLio.Models.BaseObjects;

namespace EldeLio.Models.ImportObjects
{
    public class ImpActionableGridItem : ImportGridItem
    {
        public string ActionableID { get; set; }
        public string Description { get; set; }
        public string OptionalInfo { get; set; }
        public string ActionType { get; set; }
        public string DataRange { get; set; }
        public string MaxValue { get; set; }
        public string MinValue { get; set; }
        public string HighCorrectiveActionCategory { get; set; }
        public string LowCorrectiveActionCategory { get; set; }
        public string ExtInfo { get; set; }
        public string ExtDescriptionToken { get; set; }
        public string ExtOptionalInfoToken { get; set; }
    }
}
