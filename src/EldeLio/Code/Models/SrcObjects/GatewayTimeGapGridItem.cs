/*
 * Declares an internal class that has no members and holds no data.
 */
using EldeLio.Models.TrObjects;

namespace EldeLio.Code.Models.SrcObjects
{
  class GatewayTimeGapGridItem
  {
  }
}
