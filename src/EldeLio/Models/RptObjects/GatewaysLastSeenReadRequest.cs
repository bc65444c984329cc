/*
 * Sends an account key with a list of GatewaysListItem entries for a last-seen read.
 */
using EldeLio.Models.GridObjects;
using System.Collections.Generic;

namespace EldeLio.Models.RptObjects
{
    public class GatewaysLastSeenReadRequest
    {
        public long AccountContainerPKey { get; set; }
        public List<GatewaysListItem> GatewaysLastSeen { get; set;}
    }
}
