/*
 * Request for per-account SPoint status rows in an organization, with an option to flag SPoints
 * silent longer than a given duration and a list of user container keys.
 */
using System;
using System.Collections.Generic;

namespace EldeLio.Models.GridObjects
{
    public class OrgStatusSPointGridItemsReadRequest
    {
        public Int64 OrgContainerPKey { get; set; }

        public Boolean ReturnSPointNotReporting { get; set; }

        public TimeSpan SPointNotReportingDuration { get; set; }

        public List<Int64> UserContainerPKeys { get; set; }
    }
}
