using System;
// ReSharper disable ClassNeverInstantiated.Global

namespace EldeLio.Models.RptObjects
{
    // ReSharper disable once ClassNeverInstantiated.Global ..because of JSON parse
    public class ApAlertDurationReportRequestData
    {
        /// <summary>
        /// Fields are strings even where they hold keys or types; DaysBack is the only numeric
        /// filter.
        /// </summary>
        public String AccountContainer { get; set; }
        public String AccountType { get; set; }
        public String AlertTypeString { get; set; }
        public String AlertTypeSeverityString { get; set; }
        public String WaspPKey { get; set; }
        // ReSharper disable once UnusedAutoPropertyAccessor.Global ..because of JSON parse
        public int DaysBack { get; set; }
    }
}
