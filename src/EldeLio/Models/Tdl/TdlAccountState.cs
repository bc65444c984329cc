using System;


namespace EldeLio.Models.Tdl
{
    /// <summary>
    /// Latest auto log state of the TDL location account.
    /// </summary>
    public class TdlAccountState
    {
        /// <summary>
        /// Upper bound for LastResponseText, which holds only part of the response.
        /// </summary>
        public const int MaxResponseLen = 500;

        public enum ECompletionResult
        {
            Unknown = 0,
            Success = 1,
            SuccessNoSPoints = 2,
            SuccessNothingToDo = 3,
            GeneralFailure = 4,
            Conflicted = 5,
            NoAccount = 6,
            InvalidTimeForLog = 7,
            FailedToRequestLog = 8,
            FailedToReadLog = 9,
            NoRecentTemperatures = 10,
            UploadNullResponse = 11,
            UploadError = 12
        }


        /// <summary>
        /// A Pkey of -1 and Unknown results mark a state that has not been loaded or attempted yet.
        /// </summary>
        public TdlAccountState()
        {
            adminContainersPkey = -1;
            LastAttemptedLogDate = null;
            LastAttemptedLogResult = ECompletionResult.Unknown;
            ConsecutiveErrors = 0;
            LastCompletedLogDate = null;
            LastCompletedLogResult = ECompletionResult.Unknown;
            LastResponseText = String.Empty;
        }


        // Container
        public long adminContainersPkey { get; set; }
        
        // Last attempted log request date
        public DateTime? LastAttemptedLogDate { get; set; }

        // Result of the last attempted log request
        public ECompletionResult LastAttemptedLogResult { get; set; }
                                                                                               
        // Consecutive errors
        public short ConsecutiveErrors { get; set; }

        // Last completed (uploaded) log request date
        public DateTime? LastCompletedLogDate { get; set; }

        // Result of the last completed (uploaded) log request
        public ECompletionResult LastCompletedLogResult { get; set; }

        // Last response text (substring)
        public string LastResponseText { get; set; }
    }
}
