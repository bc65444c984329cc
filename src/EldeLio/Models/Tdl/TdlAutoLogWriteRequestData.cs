using System;


namespace EldeLio.Models.Tdl
{
    /// <summary>
    /// Payload for uploading one automated log entry.
    /// </summary>
    public class TdlAutoLogWriteRequestData
    {
        public TdlAutoLogWriteRequestData()
        {
            // The default location code is used when the caller sets none.
            LocationCode = "0000";
        }

        /// <summary>
        /// The TDL connection state.
        /// </summary>
        public TdlLogConnState State { get; set; }

        /// <summary>
        /// The location code.
        /// </summary>
        public string LocationCode { get; set; }

        /// <summary>
        /// The local time when the log is completed.
        /// </summary>
        public DateTime LocalCompletedTime { get; set; }

        /// <summary>
        /// The automated log data.
        /// </summary>
        public string LogData { get; set; }
    }
}
