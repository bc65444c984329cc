/*
 * Maps a location's JSON config: its code, temperature scale, time-zone offset and products keyed
 * by string.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace EldeLio.Models.Tdl
{
    public class TdlConfigLocation
    {
        [JsonProperty( "locationCd" )]
        public string LocationCd { get; set; }

        [JsonProperty( "temperatureScale" )]
        public string TemperatureScale { get; set; }

        [JsonProperty( "tzoffset" )]
        public int Tzoffset { get; set; }

        [JsonProperty( "products" )]
        public Dictionary<string, TdlConfigProduct> Products { get; set; }

        /// <summary>
        /// Skipped by JSON, so this and LogEntries stay null after deserialization until they are
        /// assigned in code.
        /// </summary>
        [JsonIgnore]
        public TdlConfigActiveItemCode[] ActiveItemCodes { get; set; }

        [JsonIgnore]
        public TdlLogWriteDataV3[] LogEntries { get; set; }
    }
}
