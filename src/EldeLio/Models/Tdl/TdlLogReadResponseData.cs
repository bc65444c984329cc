/*
 * Bundles the outcome of reading a log: a result code, the connection state, the log data, the raw
 * config JSON text and a sampling-group display flag.
 */
namespace EldeLio.Models.Tdl
{
    public class TdlLogReadResponseData
    {
        public enum TdlLogReadResult
        {
            Success,
            EmptyResponse,
            Unauthorized,
            NoLocations,
            InvalidLocation,
            NoProducts,

            /// <summary>
            /// Explicitly 99, while the other results take 0 to 5 in declaration order.
            /// </summary>
            FailUnknownError = 99
        }

        public TdlLogReadResult   Result        { get; set; }
        public TdlLogConnState    State         { get; set; }
        public TdlLogReadData     Data          { get; set; }
        public string             ConfigAsJsonText { get; set; }

        public bool ShowSamplingGroup { get; set; }

        public TdlLogReadResponseData()
        {
            // Starts as a failure, so a response never marked otherwise reads as FailUnknownError.
            // Data stays null until it is filled.
            Result = TdlLogReadResult.FailUnknownError;
            State  = new TdlLogConnState();
            Data   = null;
            ConfigAsJsonText = string.Empty;
        }
    }
}
