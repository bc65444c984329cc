/*
 * Holds one accelerometer reading: signed per-axis acceleration, optional magnet axes, and
 * optional temperature, battery and humidity values. Computed properties reduce the three axes to
 * a peak absolute value, a minimum or a maximum. Two getters return one chosen axis by enum.
 */
using System;
using Newtonsoft.Json;

namespace EldeLio.Models.TrObjects
{
  public class AccelData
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
    /// Get-only, so Json.NET writes it when serializing but ignores it on read. Axes are widened to
    /// int before Math.Abs, so -128 gives 128 rather than throwing an overflow; for example X=-90,
    /// Y=40, Z=10 gives 90.
    /// </summary>
    public int AccelMagnitude
    {
      get
      {
        return Math.Max(Math.Max(Math.Abs((int)AccelX), Math.Abs((int)AccelY)), Math.Abs((int)AccelZ));
      }
    }
    /// <summary>
    /// Signed minimum of the three axes, not the absolute value; for example X=-90, Y=40, Z=10
    /// gives -90.
    /// </summary>
    public int AccelMin
    {
      get
      {
        return Math.Min(Math.Min(AccelX, AccelY), AccelZ);
      }
    }
    public int AccelMax
    {
      get
      {
        return Math.Max(Math.Max(AccelX, AccelY), AccelZ);
      }
    }
    /// <summary>
    /// Missing magnet axes count as 0, so X=5, Y=null, Z=9 gives a minimum of 0, not 5.
    /// </summary>
    public int MagnetMin
    {
      get
      {
        return Math.Min(Math.Min(MagnetX.GetValueOrDefault(), MagnetY.GetValueOrDefault()), MagnetZ.GetValueOrDefault());
      }
    }
    /// <summary>
    /// Null axes also count as 0 here, so all-negative readings with one null axis give a maximum
    /// of 0.
    /// </summary>
    public int MagnetMax
    {
      get
      {
        return Math.Max(Math.Max(MagnetX.GetValueOrDefault(), MagnetY.GetValueOrDefault()), MagnetZ.GetValueOrDefault());
      }
    }
    public enum EAxis
    {
      X = 0,
      Y = 1,
      Z = 2
    }
    public sbyte GetAccel(EAxis axis)
    {
      switch (axis)
      {
        case EAxis.X:
          return AccelX;
        case EAxis.Y:
          return AccelY;
        // Any value other than X or Y falls through to Z, including a cast integer outside the
        // enum.
        default:
          return AccelZ;
      }
    }
    public sbyte GetMagnet(EAxis axis)
    {
      switch (axis)
      {
        case EAxis.X:
          return MagnetX.GetValueOrDefault();
        case EAxis.Y:
          return MagnetY.GetValueOrDefault();
        // A null magnet axis comes back as 0, the same as a real zero reading.
        default:
          return MagnetZ.GetValueOrDefault();
      }
    }
  }
}
