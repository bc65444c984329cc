using System;
using System.Collections.Generic;

namespace EldeLio.Models.Tdl
{
    /// <summary>
    /// Data for request TDL log write
    /// </summary>
    public class TdlLogWriteRequestData
    {
        /// <summary>
        /// MUST-HAVE! - Current rest connection state (check CanWrite to know if it is valid to request log write)
        /// </summary>
        public TdlLogConnState State { get; set; }

        /// <summary>
        /// Serial numbers of storage units for which to write data to server
        /// (if omitted, the storageUnit entry will not be filled when uploading to server)
        /// </summary>
        public List<string> UnitsToWrite { get; set; }

        /// <summary>
        /// Log data - units to write and list of readings are sourced from this wrapper object
        /// </summary>
        public TdlLogReadData LogData { get; set; }

        /// <summary>
        /// Completed date, given as local time (DateTimeKind.Unspecified)
        /// </summary>
        public DateTime LocalCompletedTime { get; set; }

        /// <summary>
        /// Optional - piggybacked HC data (action codes etc.)
        /// </summary>
        public TdlPiggybackedHcData PiggybackedHcData { get; set; }
        
        /// <summary>
        /// If true, then the request response stream will be deserialized as a whole and set to the Result.FullResponse property
        /// </summary>
        public bool ReturnFullResponse { get; set; }


        /// <summary>
        /// Only ReturnFullResponse gets a value here. State, LogData and the unit list stay null
        /// until the caller sets them.
        /// </summary>
        public TdlLogWriteRequestData () : base()
        {
            this.ReturnFullResponse = false;
        }
    }
}
