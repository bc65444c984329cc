/*
 * Declares an internal class that has no members and holds no data.
 */
namespace EldeLio.Code.Models.TrObjects
{
  class UnitUtilDetailGridItem
  {
  }
}
