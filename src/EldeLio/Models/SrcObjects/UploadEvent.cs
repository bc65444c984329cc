using System;

namespace EldeLio.Models.SrcObjects
{
    /// <summary>
    /// Every field except PKey is nullable. Null means the value was not recorded, as opposed to
    /// zero.
    /// </summary>
    public class UploadEvent
    {
        /// <summary>
        /// Upload ID
        /// </summary>
        public long PKey { get; set; }

        /// <summary>
        /// Associated SourceData pkey
        /// (FK to SourceData)
        /// </summary>
        public long? srcSourceDataPKey { get; set; }

        /// <summary>
        /// Upload start date
        /// </summary>
        public DateTime? UploadStartDate { get; set; }

        /// <summary>
        /// Upload end date
        /// </summary>
        public DateTime? UploadEndDate { get; set; }

        /// <summary>
        /// Upload size
        /// </summary>
        public int? UploadSize { get; set; }

        /// <summary>
        /// Uploading gateway ID
        /// </summary>
        public long? UploadGatewayID { get; set; }

        /// <summary>
        /// Uploading sensor ID
        /// </summary>
        public long? UploadSensorID { get; set; }

        /// <summary>
        /// Total record count in upload
        /// </summary>
        public int? UploadTotalRecCount { get; set; }

        /// <summary>
        /// Count of records in upload containing read errors
        /// </summary>
        public int? UploadErrorRecCount { get; set; }

        /// <summary>
        /// Minimum record number in upload
        /// </summary>
        public long? UploadMinRecNum { get; set; }

        /// <summary>
        /// Maximum record number in upload
        /// </summary>
        public long? UploadMaxRecNum { get; set; }

        /// <summary>
        /// WASP file description
        /// </summary>
        public string FileDesc { get; set; }

        public UploadEvent()
        {
            PKey = 0;
            srcSourceDataPKey = null;
            UploadStartDate = null;
            UploadEndDate = null;
            UploadSize = null;
            UploadGatewayID = null;
            UploadSensorID = null;
            UploadTotalRecCount = null;
            UploadErrorRecCount = null;
            UploadMinRecNum = null;
            UploadMaxRecNum = null;
            FileDesc = null;
        }
    }
}
