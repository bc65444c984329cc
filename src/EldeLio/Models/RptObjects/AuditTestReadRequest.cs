/*
 * Parameters for an audit test read: a data range token, a time window in hours, an alert
 * threshold, exception-only and in-trip flags, and a nested SPointsTempsReadRequest.
 */
namespace EldeLio.Models.RptObjects
{
    // ReSharper disable once ClassNeverInstantiated.Global ..used by JSON deserializer
    public class AuditTestReadRequest
    {
        public string DataRangeToken { get; set; }
        public int TimeFrameHours { get; set; }
        public double AlertThreshold { get; set; }
        public bool ExceptionsOnly { get; set; }
        public SPointsTempsReadRequest SpointsTemps { get; set; }
        public bool ReturnInTrip { get; set; }
    }
}
