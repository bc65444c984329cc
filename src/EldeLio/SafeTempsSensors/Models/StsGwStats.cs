/*
 * Gateway counters and firmware version, with helpers that render the version as one comparable
 * integer or as dotted text.
 */
namespace EldeLio.SafeTempsSensors.Models
{
    public class StsGwStats
    {
        public uint ClockSecs { get; set; }
        public ushort CycleTime { get; set; }
        public ushort TotDiscovered { get; set; }
        public byte MaxDiscovered { get; set; }
        public ushort CreatedRecords { get; set; }
        public ushort UplAttempts { get; set; }
        public ushort ConnErrors { get; set; }
        public ushort SendErrors { get; set; }
        public byte ModemResets { get; set; }
        public short Rssi { get; set; }
        public byte VsnMajor { get; set; }
        public byte VsnMinor { get; set; }
        public ushort VsnBuild { get; set; }

        /// <summary>
        /// Puts major in the top byte, minor in the next byte and build in the low 16 bits, so
        /// 1.2.300 gives 16777216 + 131072 + 300 = 16908588.
        /// </summary>
        public int GetVersion()
        { return (VsnMajor << 24) + (VsnMinor << 16) + VsnBuild; }

        public string GetVersionString()
        { return $"{VsnMajor}.{VsnMinor}.{VsnBuild}"; }
    }
}
