/*
 * Rows returned for a GatewayTimeGapGridItemsReadRequest.
 */
using System.Collections.Generic;

namespace EldeLio.Models.RptObjects
{
    public class GatewayTimeGapGridItemsReadResponse
    {
        public List<GatewayTimeGapGridItem> GatewayTimeGapGridItems { get; set; }
    }
}
