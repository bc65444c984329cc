/*
 * Holds the last-known state of a gateway device: upload, heartbeat, software, GPS and
 * configuration values. It derives a two-level processing status from upload recency alone. A null
 * date means no value was recorded. GPDetails reads ReportingStateForProcessing to decide on
 * Warning.
 */
using System;
using EldeLio.Utils;
using EldeLio.Models.AdminObjects;

namespace EldeLio.Models.RptObjects
{
    public class GatewayState
    {
        /// <summary>
        /// EReportingState is the display level that GPDetails produces. Unknown is 0, the default
        /// value.
        /// </summary>
        public enum EReportingState { Unknown = 0, OK = 1, Warning = 2, Critical = 3 };
        public enum EStateForProcessing { Unknown = 0, OK = 1, NotReporting = 2 };

        public long DeviceID { get; set; }
        public DateTime? LastUploadDate { get; set; }
        public long LastSensorID { get; set; }
        public DateTime? LastHeartbeatDate { get; set; }
        public int SoftwareVersion { get; set; }
        public DateTime? SoftwareVersionDate { get; set; }

        public long TotalBytesTransmitted { get; set; }
        public bool StateRecordExists { get; set; }

        //From actual gw reboot
        public long? AccountContainer { get; set; }

        public DateTime? LastGpsTimestamp { get; set; }
        public decimal? LastLatitude { get; set; }
        public decimal? LastLongitude { get; set; }
        public decimal? LastSpeed { get; set; }
        public short? LastHeading { get; set; }
        public int? LastConfigID { get; set; }
        public int? BleFirmwareVersion { get; set; }


        public EStateForProcessing ReportingStateForProcessing
        {
            get
            {
                // The value is computed on each read against UTC now, so LastUploadDate must be in
                // UTC. At 12:00 UTC, an upload at 09:59 gives NotReporting, and uploads at 10:00
                // or 10:01 give OK. A null date gives NotReporting.
                if (this.LastUploadDate == null || this.LastUploadDate.Value < DateTime.UtcNow.AddHours(-2))
                    return EStateForProcessing.NotReporting;
                else
                    return EStateForProcessing.OK;
            }
        }
    }



}
