/*
 * Records one Dishguard cycle from a device: its cycle id, time, result code, pass flag and peak
 * temperature, plus the reading's timestamp and battery level. It also holds optional links to the
 * account, unit, sensor point and gateway, and a nullable temperature.
 */
using System;

namespace EldeLio.Models.RptObjects
{
    public class DishguardCycle
    {
        public long PKey { get; set; }
        public long DeviceID { get; set; }
        public long? AccountContainerPKey { get; set; }
        public int CycleID { get; set; }
        public DateTime CycleDateTime { get; set; }
        public Int16 CycleResults { get; set; }
        public bool CyclePass { get; set; }
        public float CycleMaxTemperature { get; set; }
        public DateTime Timestamp { get; set; }
        public int? RecordID { get; set; }
        public long? UnitContainerPKey { get; set; }
        public long? SPointPkey { get; set; }
        public long? GatewayDeviceID { get; set; }
        public float? Temperature { get; set; }
        public byte BattLevel { get; set; }
    }
}
