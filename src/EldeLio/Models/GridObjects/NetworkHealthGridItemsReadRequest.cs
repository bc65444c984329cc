/*
 * Filter options for reading network health rows: the organization container, how long without
 * data counts as not reporting, whether warehouse and transport units are returned, whether
 * SPoints are hidden, unit description include and exclude text, and a separate SPoint
 * non-reporting duration.
 */
using System;

namespace EldeLio.Models.GridObjects
{
    public class NetworkHealthGridItemsReadRequest
    {
        public Int64 OrgContainerPKey { get; set; }

        public TimeSpan NotReportingDuration { get; set; }

        public Boolean ReturnWarehouse { get; set; }

        public Boolean ReturnTransport { get; set; }

        public Boolean HideSPoints { get; set; }

        public string ExcludeUnitDescription { get; set; }

        public string IncludeUnitDescription { get; set; }

        public TimeSpan AddSPointNonReportingDuration { get; set; }
    }
}
