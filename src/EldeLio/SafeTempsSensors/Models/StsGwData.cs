/*
 * Holds the decoded gateway part of an upload: layout lengths, gateway and sensor ids, gateway
 * clock, statistics and extended data.
 */
namespace EldeLio.SafeTempsSensors.Models
{
    using System;

    public class StsGwData
    {
        public int RecordID { get; set; }
        /// <summary>
        /// HeaderLength plus PayloadLength is the offset, from the start of the upload bytes, where
        /// both parsers begin reading sensor data.
        /// </summary>
        public int HeaderLength { get; set; }
        public byte RecordType { get; set; }
        public byte RecordSubtype { get; set; }
        public int PayloadLength { get; set; }
        public long GatewayID { get; set; }
        public long SensorID { get; set; }

        public int GwEpoch { get; set; }
        public DateTime GwTime { get; set; }
        public StsGwStats Stats { get; set; }
        public StsGwExtendedData ExtData { get; set; }
    }
}
