/*
 * Records one automated log attempt for a container and a location: its date, a completion result
 * of the enum shared with TdlAccountState, the upload response text and diagnostic text, with
 * MaxDiagInfoLen declared as a length limit constant.
 */
using System;


namespace EldeLio.Models.Tdl
{
    public class TdlAutomatedLogHistory
    {
        public const int MaxDiagInfoLen = 500;


        public TdlAutomatedLogHistory()
        {
            adminContainersPkey = -1;
            Location = string.Empty;
            LogDate = null;
            LogResult = TdlAccountState.ECompletionResult.Unknown;
            // ResponseText and DiagInfo start null, unlike Location, which starts as an empty
            // string.
            ResponseText = null;
            DiagInfo = null;
        }

        // Container
        public long adminContainersPkey { get; set; }
        
        // Location
        public string Location { get; set; }

        // Log date
        public DateTime? LogDate { get; set; }

        // Result of the log request
        public TdlAccountState.ECompletionResult LogResult { get; set; }

        // Response substring from upload request
        public string ResponseText { get; set; }

        // Diagnostic info
        public string DiagInfo { get; set; }
    }
}
