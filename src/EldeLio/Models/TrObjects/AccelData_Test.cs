/*
 * Carries the same stored fields as AccelData but offers only one derived value, Magnitude, which
 * is kept out of JSON.
 */
using System;
using Newtonsoft.Json;

namespace EldeLio.Models.TrObjects
{
  public class AccelData_Test
  {
    public long PKey { get; set; }
    public long? SensorID { get; set; }
    public long SPointPkey { get; set; }
    public long? AdminGatewayDeviceID { get; set; }
    public long? AdminContainerPKey { get; set; }
    public DateTime Timestamp { get; set; }
    public int? RecordID { get; set; }
    public sbyte AccelX { get; set; }
    public sbyte AccelY { get; set; }
    public sbyte AccelZ { get; set; }
    public sbyte? MagnetX { get; set; }
    public sbyte? MagnetY { get; set; }
    public sbyte? MagnetZ { get; set; }
    public float? Temperature { get; set; }
    public byte? BattLevel { get; set; }
    public byte? Humidity { get; set; }
    /// <summary>
    /// Peak absolute axis value, clamped to sbyte.MaxValue before the cast, so an axis of -128
    /// gives 127 instead of wrapping; JsonIgnore keeps it out of serialized output.
    /// </summary>
    [JsonIgnore]
    public sbyte Magnitude
    {
      get
      {
        return (sbyte)Math.Min(sbyte.MaxValue, Math.Max(Math.Max(Math.Abs((int)AccelX), Math.Abs((int)AccelY)), Math.Abs((int)AccelZ)));
      }
    }
  }
}
