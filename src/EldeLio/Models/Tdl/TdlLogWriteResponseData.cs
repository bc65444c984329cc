using System.Collections.Generic;

namespace EldeLio.Models.Tdl
{
    /// <summary>
    /// Details on the result of a log write request operation
    /// </summary>
    public class TdlLogWriteResponseData
    {
        /// <summary>
        /// Result of the log write operation
        /// </summary>
        public TdlLogWriteResult Result { get; set; }

        /// <summary>
        /// Created log id (as returned by TDL)
        /// </summary>
        public long LogId { get; set; }

        /// <summary>
        /// Null or list of containing storage units for which logs were written - only if requested
        /// </summary>
        public List<string> UnitsWritten { get; set; }

        /// <summary>
        /// Error description, if any occurred (otherwise null)
        /// </summary>
        public string ErrorMessage { get; set; }

        /// <summary>
        /// JSON of serialized data sent to REST API (for debugging purposes)
        /// </summary>
        public string RequestData { get; set; }

        /// <summary>
        /// Request input (unmodified) data (for debugging purposes)
        /// </summary>
        public string RawData { get; set; }

        /// <summary>
        /// Stream input string (for debugging purposes)
        /// </summary>
        public string FullResponse { get; set; }

        /// <summary>
        /// Log status, as returned by the REST API
        /// </summary>
        public ELogStatus Status { get; set; }
        /// <summary>
        /// The enum order maps to server codes 100 and 101. Reordering the members changes which
        /// code each one stands for.
        /// </summary>
        public enum ELogStatus
        {
            /// <summary>
            /// REST Server status code: 100
            /// </summary>
            NewLogCreated,
            /// <summary>
            /// REST Server status code: 101
            /// </summary>
            LogExistsIgnored
        }

        /// <summary>
        /// Explicit values from -1 to 8. Keep them fixed, because a stored result such as
        /// TdlManualLogHistory.LogResult may hold the number.
        /// </summary>
        public enum TdlLogWriteResult
        {
            /// <summary>
            /// Unknown
            /// </summary>
            Unknown = -1,
            /// <summary>
            /// Log data successfully written
            /// </summary>
            Success = 0,
            /// <summary>
            /// The stream was empty when the server tried to read it
            /// </summary>
            EmptyStream = 1,
            /// <summary>
            /// The log entry or log entry id was missing or invalid when the server tried to read it
            /// </summary>
            MissingLogId = 2,
            /// <summary>
            /// Fail due to unknown error
            /// </summary>
            FailUnknownError = 3,
            /// <summary>
            /// Fail due to Http exception
            /// </summary>
            HttpException = 4,
            /// <summary>
            /// Fail because session is no longer valid
            /// </summary>
            Unauthorized = 5,
            /// <summary>
            /// Fail because login is valid, but not authorized to write logs
            /// </summary>
            Forbidden = 6,
            /// <summary>
            /// Response did not indicate success or failure (neither response header was found)
            /// </summary>
            /// <remarks>This condition may indicate that the log was posted successfully, but we need to verify that by downloading the
            /// response stream uploaded.</remarks>
            EmptyResponse = 7,
            /// <summary>
            /// Web connectivity problem encountered
            /// </summary>
            /// <remarks>We don't know if the log was posted, but if this condition happens, it is ok to mark the upload as failed immediately.</remarks>
            WebException = 8
        }

        /// <summary>
        /// Starts as a failure with LogId 0, so a response that is never filled in never reads as a
        /// success.
        /// </summary>
        public TdlLogWriteResponseData ()
        {
            this.Result = TdlLogWriteResult.FailUnknownError;
            this.LogId = 0;
            this.ErrorMessage = null;
            this.FullResponse = null;
            this.RequestData = null;
            this.RawData = null;
        }
    }
}
