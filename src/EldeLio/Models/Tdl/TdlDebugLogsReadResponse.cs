/*
 * Carries the result of a debug-log request. It echoes the location and log type and holds either
 * the automatic or the manual temperature history list.
 */
using System.Collections.Generic;

namespace EldeLio.Models.Tdl
{
    public class TdlDebugLogsReadResponse
    {
        public string Location { get; set; }
        public TdlDebugLogsReadRequest.EDebugLogType LogType { get; set; }
        public List<TdlAutomatedLogHistory> AutomaticTempsLog { get; set; }
        public List<TdlManualLogHistory> ManualTempsLog { get; set; }

        /// <summary>
        /// Both log lists start null, so readers must null-check whichever list the log type did
        /// not fill.
        /// </summary>
        public TdlDebugLogsReadResponse()
        {
            Location = string.Empty;
            LogType = TdlDebugLogsReadRequest.EDebugLogType.None;
            AutomaticTempsLog = null;
            ManualTempsLog = null;
        }
    }
}
