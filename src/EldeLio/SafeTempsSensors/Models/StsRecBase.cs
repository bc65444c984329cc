/*
 * Common fields of every sensor-derived record: display name, sequence id, sensor id, reading
 * time, temperature, a numeric reason code and a battery byte.
 */
namespace EldeLio.SafeTempsSensors.Models
{
    using System;

    public class StsRecBase
    {
        public StsRecBase(string name, uint recId, long address, DateTime? dt, float temp, int reason, byte bat)
        {
            Name = name;
            RecID = recId;
            SensorID = address;
            Timestamp = dt;
            Temperature = temp;
            TemperatureReason = reason;
            Battery = bat;
        }

        public string Name { get; set; }
        public uint RecID { get; set; }
        public long SensorID { get; set; }
        /// <summary>
        /// Nullable because the data-logger parser creates records without a time and fills it in
        /// afterwards.
        /// </summary>
        public DateTime? Timestamp { get; set; }
        public float Temperature { get; set; }
        public int TemperatureReason { get; set; }
        public byte Battery { get; set; }
    }
}
