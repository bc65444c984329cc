/*
 * Sensor configuration decoded from a configuration advertisement. The interval and timeout fields
 * already hold seconds scaled by the parser, and the delta is in tenths converted to a float.
 */
namespace EldeLio.SafeTempsSensors.Models
{
    using System;

    public class StsRecSensorConfig : StsRecBase
    {
        public StsRecSensorConfig(string name, uint recId, long address, DateTime? dt, float temp, int reason, byte bat)
                : base(name, recId, address, dt, temp, reason, bat)
        {
        }

        /// <summary>
        /// The parser fills this from a single payload byte, so it never sets more than the low 8
        /// bits.
        /// </summary>
        public uint EnabledFeatures { get; set; }
        public ushort AdvVisibilityTimeoutSecs { get; set; }
        public ushort TempCheckItvSecs { get; set; }
        public ushort TempPeriodicWriteItvSecs { get; set; }
        public float TempWriteOnDelta { get; set; }
        public byte VersionMajor { get; set; }
        public byte VersionMinor { get; set; }
    }
}
