/*
 * Requests a report by optional key, type or name.
 */
namespace EldeLio.Models.RptObjects
{
    public class ReportRequestData
    {
        public int? PKey { get; set; }
        public string ReportType { get; set; }
        public string Name { get; set; }
    }
}
