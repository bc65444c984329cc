using System;

namespace EldeLio.Models.AdminObjects
{
    /// <summary>
    /// The answer to TimeZoneOffsetRequestData: the zone's offset from UTC and its abbreviation.
    /// </summary>
    public class TimeZoneOffsetResponseData
    {
        public bool TzFound { get; set; }
        public TimeSpan UTCOffset { get; set; }
        public string TzAbbrev { get; set; }
    }
}
