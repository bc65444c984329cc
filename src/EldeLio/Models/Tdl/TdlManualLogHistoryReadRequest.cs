using System;

namespace EldeLio.Models.Tdl
{
    /// <summary>
    /// Data for reading TDL manual log history
    /// </summary>
    public class TdlManualLogHistoryReadRequest
    {
        /// <summary>
        /// Filter for history reads. No default range is set, so DateFrom and DateTo start at
        /// DateTime.MinValue.
        /// </summary>
        public string Location { get; set; }
        public DateTime DateFrom { get; set; }
        public DateTime DateTo { get; set; }
    
        public TdlManualLogHistoryReadRequest() : base()
        {
        }
    }
}
