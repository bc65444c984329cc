/*
 * Updates a stored report's name and parameter string by integer key; LastRunDate may be null.
 */
using System;

namespace EldeLio.Models.RptObjects
{
    public class UpdateReportRequestData
    {
        public int PKey { get; set; }

        public string Name { get; set; }

        public string Params { get; set; }

        public DateTime? LastRunDate { get; set; }
    }
}
