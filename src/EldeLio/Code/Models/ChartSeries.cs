/*
 * Declares an internal class that has no members and holds no data.
 */
using EldeLio.Models.RptObjects;

namespace EldeLio.Code.Models
{
  class ChartSeries
  {
  }
}
