/*
 * Filters for reading accelerometer rows: optional key, point and sensor, a timestamp range, and a
 * MaxRows cap that starts at 0.
 */
using System;
namespace EldeLio.Models.TrObjects
{
  public class AccelDataReadRequest
  {
    public int MaxRows { get; set; }
    public long? PKey { get; set; }
    public long? SPointPkey { get; set; }
    public long? SensorID { get; set; }
    public DateTime TimestampFrom { get; set; }
    public DateTime TimestampTo { get; set; }

    public AccelDataReadRequest()
    {
      MaxRows = 0;
    }
  }
}
