using System;

namespace EldeLio.Models.AdminObjects
{
    /// <summary>
    /// Use TimeZoneController service to find out the time zone offset (actually UTC to Zoned time difference)
    /// for given time zone number (specified in database)
    /// </summary>
    public class TimeZoneOffsetRequestData
    {
        /// <summary>
        /// Key of the time zone row in the database.
        /// </summary>
        public int TzPKey { get; set; }

        /// <summary>
        /// Null means use current date/time
        /// </summary>
        public DateTime? UTCReqTime { get; set; }
    }    
}
