/*
 * One reading from a repeater device. It holds nullable account and gateway links, the timestamp
 * and optional record id, temperature, battery level, pairing, magnet value, and how many minutes
 * ago the device was last seen.
 */
using System;
using EldeLio.Models.BaseObjects;

namespace EldeLio.Models.RptObjects
{
    public class RepeaterRecord
    {
        public long PKey {get;set;}
        public long DeviceID { get; set; }
        public long? AccountContainerPKey { get; set; }
        public long? GatewayDeviceID { get; set; }

        public DateTime Timestamp { get; set; }
        public int? RecordID { get; set; }
        public float Temperature { get; set; }
        public byte BattLevel { get; set; }
        public bool IsPaired { get; set; }
        public string PairedTo { get; set; }
        public int LastSeenMinutesAgo { get; set; }
        public short Magnet { get; set; }
    }
}
