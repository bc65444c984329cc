using System;
using EldeLio.Tdl;
using static EldeLio.Tdl.TdlUtils;

namespace EldeLio.Models.Tdl
{
    /// <summary>
    /// Parameters needed to retrieve TDL log file.
    /// </summary>
    public class TdlLogReadRequestData
    {
        /// <summary>
        /// A flag to determine which type of log to retrieve.
        /// </summary>
        public ETdlLogRequestType RequestType { get; set; }

        /// <summary>
        /// Gets or sets the local time for the mobile device.
        /// </summary>
        public DateTime LocalTime { get; set; }

        /// <summary>
        /// Gets or sets the location code; nullable.
        /// </summary>
        public string LocationCd { get; set; }

        /// <summary>
        /// Gets or sets the user name to retrieve the log; nullable.
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// Gets or sets the password to retrieve the log; nullable.
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// Gets or sets the environment to use when retrieving the log.
        /// </summary>
        public ETdlBackendEnvironment Environment { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to return the full configuration object.
        /// </summary>
        public bool ReturnFullConfig { get; set; }

        /// <summary>
        /// Defaults are set only in Clear, so new and cleared objects match.
        /// </summary>
        public TdlLogReadRequestData()
        {
            Clear();
        }

        /// <summary>
        /// Clear any credentials from memory.
        /// </summary>
        public void Clear()
        {
            // LocalTime is left as is: it keeps its last value, or default(DateTime) on a new
            // object.
            this.RequestType = ETdlLogRequestType.Client;
            // Reset to empty rather than null, so these three strings are never null right after a
            // clear.
            LocationCd = string.Empty;
            UserName = string.Empty;
            Password = string.Empty;
            // A cleared request targets Production until Environment is set again.
            this.Environment = ETdlBackendEnvironment.Production;
            this.ReturnFullConfig = false;
        }
    }
}
