/*
 * Filters for a gateway statistics request: optional date bounds, the gateway IDs to include, and
 * a TotalsOnly flag.
 */
using System;
using System.Collections.Generic;

namespace EldeLio.Models
{
  public class GatewayStatsRequestData
  {
    public DateTime? GreaterThanDate { get; set; }
    public DateTime? LessThanDate { get; set; }
    public List<long> GatewayIDList { get; set; }
    public bool TotalsOnly  { get; set; }   //  Filter out results that are not totals.

    public GatewayStatsRequestData()
    {
      GreaterThanDate = null;
      LessThanDate = null;
      // Starts with an empty list rather than null, so callers can Add IDs straight away without a
      // null check.
      GatewayIDList = new List<long>();
      TotalsOnly = false;
    }
  }
}
