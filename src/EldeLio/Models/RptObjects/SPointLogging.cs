/*
 * Holds one logged change for an SPoint: the device, time and user, and the old and new profile
 * and data range keys.
 */
using System;

namespace EldeLio.Models.RptObjects
{
    public class SPointLogging
    {
        public long PKey { get; set; }
        public long SPointPKey { get; set; }
        public long DeviceID { get; set; }
        public DateTime Timestamp { get; set; }

        //config details
        public long? OldSPointProfilePKey { get; set; }
        /// <summary>
        /// Each old and new key is nullable, so either side of the change may be absent.
        /// </summary>
        public int? OldadminDataRangePKey { get; set; }
        public long? NewSPointProfilePKey { get; set; }
        public int? NewadminDataRangePKey { get; set; }
        public long? UserPKey { get; set; }

        public SPointLogging()
        {
        }
    }
}
