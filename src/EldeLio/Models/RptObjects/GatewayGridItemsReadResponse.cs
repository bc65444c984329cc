/*
 * Returns gateway grid rows, with an exception message string beside them.
 */
using System.Collections.Generic;

using EldeLio.Models.GridObjects;

namespace EldeLio.Models.RptObjects
{
    public class GatewayGridItemsReadResponse
    {
        public List<GatewaysListItem> GatewayGridItems { get; set; }
        public string ExceptionMessage { get; set; }
    }
}
