/*
 * Optional lower and upper date bounds for a gateway select request; the constructor leaves both
 * null.
 */
using System;

namespace EldeLio.Models
{
  public class GatewaySelectRequestData
  {
    public DateTime? GreaterThanDate { get; set; }
    public DateTime? LessThanDate { get; set; }

    public GatewaySelectRequestData()
    {
      GreaterThanDate = null;
      LessThanDate = null;
    }
  }
}
