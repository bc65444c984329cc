/*
 * Extends UnitStop with display strings for actual arrival and departure times, plus two boolean
 * flags.
 */
using EldeLio.Models.TrObjects;

namespace EldeLio.Code.GridObjects
{
  public class UnitStopByAccountGridItem : UnitStop
  {
    public string ActualArrivalTimestampDisplay { get; set; }
    public string ActualDepartureTimestampDisplay { get; set; }
    public bool IsAccountUnitStop { get; set; }
    public bool IsInsideLocationLocationArea { get; set; }
  }
}
