/*
 * One statistics row for a gateway and sensor. It holds nullable counters for discovered,
 * attempted, connected and downloaded, hex string forms of both IDs, and Gp and SP descriptions
 * with an SP sequence number.
 */
using System;

namespace EldeLio.Models
{
  public class GatewayStatsResponseData
  {
    public long? Pkey { get; set; }
    public DateTime? StatsDate { get; set; }
    public long? StatsId { get; set; }
    public long? GatewayId { get; set; }
    public long? SensorId { get; set; }
    /// <summary>
    /// Each counter is nullable and starts null, so a zero count and a count missing from the
    /// response stay distinct.
    /// </summary>
    public int? Discovered { get; set; }
    public int? Attempted { get; set; }
    public int? Connected { get; set; }
    public int? Downloaded { get; set; }
    /// <summary>
    /// Stored separately from the numeric GatewayId and SensorId; nothing here derives one from the
    /// other.
    /// </summary>
    public string HexGatewayID { get; set; }
    public string HexSensorID { get; set; }
    
    public string GPDescription { get; set; }
    public string GPDescriptionID { get; set; }
    public string SPDescription { get; set; }

    public string SPDescriptionID { get; set; }

    public int? SPSequence { get; set; }

    /// <summary>
    /// Every field starts null, so a row missing any property deserializes with only that property
    /// null.
    /// </summary>
    public GatewayStatsResponseData()
    {
      Pkey = null;
      StatsDate = null;
      StatsId = null;
      GatewayId = null;
      SensorId = null;
      Discovered = null;
      Attempted = null;
      Connected = null;
      Downloaded = null;

      HexGatewayID = null;
      HexSensorID = null;
      GPDescription = null;
      GPDescriptionID = null;
      SPDescription = null;

      SPDescriptionID = null;

      SPSequence = null;
    }
  }
}
