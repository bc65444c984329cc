/*
 * Maps one product entry of a location's config, linking an item string to its weekly schedule and
 * unit-of-measure values.
 */
using Newtonsoft.Json;

namespace EldeLio.Models.Tdl
{
    public class TdlConfigProduct
    {
        [JsonProperty("item")]
        public string Item { get; set; }

        [JsonProperty("weeklySchedule")]
        public TdlConfigDefaultSchedule WeeklySchedule { get; set; }

        /// <summary>
        /// Both unit-of-measure fields are object, so they take whatever JSON token is present
        /// without conversion.
        /// </summary>
        [JsonProperty("makeUnitOfMeasure")]
        public object MakeUnitOfMeasure { get; set; }

        [JsonProperty("throwUnitOfMeasure")]
        public object ThrowUnitOfMeasure { get; set; }

        [JsonProperty("isTempReadingAutomated")]
        public bool IsTempReadingAutomated { get; set; }
    }
}
