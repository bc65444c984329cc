/*
 * Query parameters: one location and a from/to date range for history records.
 */
using System;


namespace EldeLio.Models.Tdl
{
    public class TdlAutomatedLogHistoryReadRequest
    {
        public string Location { get; set; }

        public DateTime DateFrom { get; set; }

        public DateTime DateTo { get; set; }
    }
}
