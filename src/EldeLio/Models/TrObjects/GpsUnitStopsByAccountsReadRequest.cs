/*
 * Asks for a container's unit stops in a time window and inside a geographic rectangle, with a
 * ReturnAllAccounts switch.
 */
using System;
using EldeLio.Utils;

namespace EldeLio.Models.TrObjects
{
    public class GpsUnitStopsByAccountsReadRequest
    {
        public long AdminContainerPKey { get; set; }
        public DateTime FromTimestamp { get; set; }
        public DateTime ToTimestamp { get; set; }
        public GeoRectangle GeoRectangle { get; set; }
        public bool ReturnAllAccounts { get; set; }
    }
}
