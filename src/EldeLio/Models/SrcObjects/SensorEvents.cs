using EldeLio.Utils;
using System;

namespace EldeLio.Models.SrcObjects
{
    /// <summary>
    /// One record uploaded by a sensor. Payload holds PayloadLength bytes.
    /// </summary>
    public class SensorEvents
    {
        #region Fields

        /// <summary>
        /// SensorEvents Primary Key identifier
        /// </summary>
        public long Pkey { get; set; }

        /// <summary>
        /// Sensor event processing status (default = 0)
        /// </summary>
        public byte ProcStatus { get; set; }

        /// <summary>
        /// Device ID
        /// </summary>
        public long DeviceID { get; set; }

        /// <summary>
        /// Device record identifier
        /// </summary>
        public int DeviceRecordID { get; set; }

        /// <summary>
        /// Device clock
        /// </summary>
        public long DeviceClock { get; set; }

        /// <summary>
        /// Device record UTC date with 0 milli-seconds
        /// </summary>
        public DateTime RecordDate { get; set; }

        /// <summary>
        /// Device record type (default = 89)
        /// </summary>
        public byte RecordType { get; set; }

        /// <summary>
        /// Device record sub-type
        /// </summary>
        public byte RecordSubType { get; set; }

        /// <summary>
        /// Payload length (max 200)
        /// </summary>
        public byte PayloadLength { get; set; }

        /// <summary>
        /// Payload array (byte length in PayloadLength)
        /// </summary>
        public byte[] Payload { get; set; }

        /// <summary>
        /// Case id of the gateway that uploaded this record
        /// </summary>
        public long WaspID { get; set; }

        #endregion

        /// <summary>
        /// No defaults are set, so Payload starts null and RecordType starts at 0, not 89.
        /// </summary>
        public SensorEvents() { }
    }
}
