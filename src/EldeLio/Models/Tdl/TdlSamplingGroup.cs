/*
 * Maps a sampling group's JSON code and sampling-type string to an enum, keeping the parsed value
 * in step with the string as it is set.
 */
using Newtonsoft.Json;

namespace EldeLio.Models.Tdl
{
    /// <summary>
    /// Sampling group data
    /// </summary>
    public class TdlSamplingGroup
    {
        public enum TdlSamplingType
        {
            No,
            Single,
            All
        }

        [JsonProperty("samplingGroupCd")]
        public string GroupCode { get; set; }

        private string _SamplingTypeStr;
        [JsonProperty("samplingType")]
        public string SamplingTypeStr
        { 
            get
            {
                return _SamplingTypeStr;
            }
            // Setting the string, as JSON deserialization does, also refreshes SamplingType;
            // setting SamplingType directly leaves the string as it was.
            set
            {
                _SamplingTypeStr = value;
                SamplingType = MapSamplingType(value);
            }
        }

        public TdlSamplingType SamplingType { get; set; }
        
        private TdlSamplingType MapSamplingType(string value)
        {
            // "_0" gives No and "_1" gives Single; any other value, including "_ALL", null and
            // unknown codes, gives All.
            switch (value)
            {
                case "_0":
                    return TdlSamplingType.No;
                case "_1":
                    return TdlSamplingType.Single;
                default:
                case "_ALL":
                    return TdlSamplingType.All;
            }
        }
    }
}
