/*
 * Holds one handling profile as mapped from JSON by Newtonsoft: a code, hot and reheat flags, hold
 * and danger temperature ranges, a temperature-check flag and an optional time to live.
 */
using Newtonsoft.Json;

namespace EldeLio.Models.Tdl
{
    public class TdlConfigHandlingProfile
    {
        [JsonProperty("profileCd")]
        public string ProfileCd { get; set; }

        [JsonProperty("isHot")]
        public bool IsHot { get; set; }

        [JsonProperty("isReheat")]
        public bool IsReheat { get; set; }

        [JsonProperty("holdMin")]
        public double HoldMin { get; set; }

        [JsonProperty("holdMax")]
        public double HoldMax { get; set; }

        [JsonProperty("dangerMin")]
        public double DangerMin { get; set; }

        [JsonProperty("dangerMax")]
        public double DangerMax { get; set; }

        [JsonProperty("hasTempCheck")]
        public bool HasTempCheck { get; set; }

        /// <summary>
        /// Nullable, so it stays null when the JSON omits the value or sends null.
        /// </summary>
        [JsonProperty("timeToLive")]
        public int? TimeToLive { get; set; }
    }
}
