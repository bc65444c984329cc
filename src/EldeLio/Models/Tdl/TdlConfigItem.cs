/*
 * Maps one configured item from JSON, carrying its code, localized names, handling and storage
 * unit codes, ordering, scheduling, food and sampling settings. Its only behavior is GetName,
 * which forwards to the nested TdlConfigItemNames.
 */
using Newtonsoft.Json;

namespace EldeLio.Models.Tdl
{
    public class TdlConfigItem
    {
        [JsonProperty("itemCd")]
        public string ItemCd { get; set; }

        [JsonProperty("itemName")]
        public TdlConfigItemNames ItemName { get; set; }

        [JsonProperty("handling")]
        public string Handling { get; set; }

        [JsonProperty("storageUnit")]
        public string StorageUnit { get; set; }

        [JsonProperty("seq")]
        public int Seq { get; set; }

        /// <summary>
        /// This is a nullable number, unlike TdlConfigProduct.WeeklySchedule, which is a full
        /// schedule object.
        /// </summary>
        [JsonProperty("weeklySchedule")]
        public int? WeeklySchedule { get; set; }

        [JsonProperty("isFood")]
        public bool IsFood { get; set; }

        [JsonProperty("isMandatory")]
        public bool IsMandatory { get; set; }

        [JsonProperty("isTempReadingAutomated")]
        public bool IsTempReadingAutomated { get; set; }

        [JsonProperty("categoryCd")]
        public string CategoryCd { get; set; }

        [JsonProperty("standardUnitOfMeasure")]
        public string StandardUnitOfMeasure { get; set; }

        [JsonProperty("timeToLiveOverride")]
        public int? TimeToLiveOverride { get; set; }

        [JsonProperty("freshCheck")]
        public bool FreshCheck { get; set; }

        [JsonProperty("initialTempMin")]
        public double? InitialTempMin { get; set; }

        [JsonProperty("initialTempMax")]
        public double? InitialTempMax { get; set; }

        /// <summary>
        /// Nullable, so it stays null when the JSON has no value.
        /// </summary>
        [JsonProperty("inactiveDateTime")]
        public long? InactiveDateTime { get; set; }

        [JsonProperty("baseItem")]
        public bool BaseItem { get; set; }

        /// <summary>
        /// Typed as object, so Newtonsoft stores whatever token the JSON holds, such as a string or
        /// a JToken, without conversion.
        /// </summary>
        [JsonProperty("parentItemCd")]
        public object ParentItemCd { get; set; }

        [JsonProperty("samplingGroup")]
        public TdlSamplingGroup SamplingGroup { get; set; }

        /// <summary>
        /// ItemName must be set, or this throws NullReferenceException, which happens when the JSON
        /// has no itemName. "fr" in any letter case picks French; any other code picks English.
        /// </summary>
        public string GetName( string lang = "en" )
        {
            return ItemName.GetName( lang );
        }
    }
}
