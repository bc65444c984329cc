/*
 * Asks for gateway grid rows for an account, limited to the listed device ids.
 */
using System;
using System.Collections.Generic;

namespace EldeLio.Models.RptObjects
{
    public class GatewayGridItemsReadRequest
    {
        public long AccountContainerPKey { get; set; }
        public List<Int64> DeviceIDs { get; set; }
    }
}
