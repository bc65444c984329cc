/*
 * Result of a network health read: the rows, per-account totals, an overall summary, and a text
 * field for an exception message.
 */
using System.Collections.Generic;
using EldeLio.Models.RptObjects;

namespace EldeLio.Models.GridObjects
{
    public class NetworkHealthGridItemsReadResponse
    {
        public List<NetworkHealthGridItem> NetworkHealthGridItems { get; set; }

        public List<NetworkHealthByAccount> NetworkHealthByAccounts { get; set; }

        public NetworkHealthSummary NetworkHealthSummary { get; set; }

        public string ExceptionMessage { get; set; }
    }
}
