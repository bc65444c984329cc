using System;

namespace EldeLio.Models.SrcObjects
{
    /// <summary>
    /// Source data details object
    /// </summary>
    public class SourceDataDetails
    {
        /// <summary>
        /// Primary key for raw data row
        /// </summary>
        public long PKey { get; set; }

        /// <summary>
        /// Upload date-time
        /// </summary>
        public DateTime UploadDate { get; set; }

        /// <summary>
        /// Upload processing status
        /// </summary>
        public ESourceDataProcStatus ProcStatus { get; set; }

        /// <summary>
        /// Recipient Gateway ID
        /// </summary>
        public long GatewayId { get; set; }

        /// <summary>
        /// Sender Sensor ID
        /// </summary>
        public long SensorId { get; set; }

        /// <summary>
        /// Total number of parsed records
        /// </summary>
        public int RecCount { get; set; }

        /// <summary>
        /// Count of parsed records containing errors
        /// </summary>
        public int ErrCount { get; set; }

        /// <summary>
        /// File name (format depends on the mobile app settings)
        /// </summary>
        public string FileDesc { get; set; }

        /// <summary>
        /// Human readable name of the parent gateway
        /// </summary>
        public string GatewayName { get; set; }

        /// <summary>
        /// Peer RSSI for the upload
        /// </summary>
        public short Rssi { get; set; }

        /// <summary>
        /// Upload transmission duration
        /// </summary>
        public int CycleDuration { get; set; }

        /// <summary>
        /// Public field, left null unless a request asks for the upload array.
        /// </summary>
        public byte[] UploadArray;

        public SourceDataDetails()
        {
            PKey = 0;
            // DateTime.MinValue marks an upload date that has not been set.
            UploadDate = DateTime.MinValue;
            UploadArray = null;
            ProcStatus = ESourceDataProcStatus.NotProcessed;
            GatewayId = 0;
            SensorId = 0;
            RecCount = 0;
            ErrCount = 0;
            FileDesc = string.Empty;
            GatewayName = string.Empty;
            Rssi = 0;
            CycleDuration = 0;
        }
    }
}
