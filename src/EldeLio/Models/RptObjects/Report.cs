/*
 * A saved report: key, name, parameter text and a nullable last-run time.
 */
using System;
using EldeLio.Utils;

namespace EldeLio.Models.RptObjects
{
    public class Report
    {
        public int PKey { get; set; }
        public string Name { get; set; }
        public string Params { get; set; }
        public DateTime? LastRunDate { get; set; }
    }
}
