/*
 * Describes a request for debug logs: which location, how many days back and which kind of
 * temperature log.
 */
namespace EldeLio.Models.Tdl
{
    public class TdlDebugLogsReadRequest
    {
        public enum EDebugLogType
        {
            None,
            AutomaticTemps,
            ManualTemps
        }

        public string Location { get; set; }
        public int Days { get; set; }
        public EDebugLogType LogType { get; set; }

        /// <summary>
        /// Defaults to an empty location, 7 days and no log type.
        /// </summary>
        public TdlDebugLogsReadRequest()
        {
            Location = string.Empty;
            Days = 7;
            LogType = EDebugLogType.None;
        }
    }
}
