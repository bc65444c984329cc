/*
 * Holds one manual log history record: the data sent, the response and result code, the login
 * token, and the UTC and optional local log times.
 */
using System;

namespace EldeLio.Models.Tdl
{
    /// <summary>
    /// Object holding a single entry in the TDL manual log history.
    /// </summary>
    public class TdlManualLogHistory
    {
        /// <summary>
        /// Maximum lengths for the matching string fields; no code in this class truncates or
        /// checks against them, so applying them is up to the code that fills the record.
        /// </summary>
        public const int MaxLocationLen = 50;
        public const int MaxUserIdLen = 50;
        public const int MaxLogDataLen = 4000;
        public const int MaxResponseLen = 500;
        public const int MaxFullResponseLen = 10000;
        public const int MaxLoginTokenLen = 100;
        public const int MaxRequestDataLen = 500;
        public const int MaxRawDataLen = 10000;
        public const int MaxErrorMessageLen = 500;

        public long PKey { get; set; }
        public string Location { get; set; }
        public string UserId { get; set; }
        public DateTime LogDate { get; set; }
        public DateTime? LogLocalDate { get; set; }
        public string LogData { get; set; }
        public short LogResult { get; set; }
        public string ResponseText { get; set; }
        public string FullResponse { get; set; }
        public string LoginToken { get; set; }
        public string RequestData { get; set; }
        public string RawData { get; set; }
        public string ErrorMessage { get; set; }
    
        public TdlManualLogHistory() : base()
        {
            this.Location = string.Empty;
            this.UserId = string.Empty;
            // LogDate takes the UTC time of construction; LogLocalDate stays null until set.
            this.LogDate = DateTime.UtcNow;
            this.LogLocalDate = null;
            this.LogData = string.Empty;
            this.LogResult = 0;
            // Response, token, request and error fields start null rather than empty, so readers
            // must allow for null.
            this.ResponseText = null;
            this.FullResponse = null;
            this.LoginToken = null;
            this.RequestData = null;
            this.RawData = null;
            this.ErrorMessage = null;
        }
    }
}
