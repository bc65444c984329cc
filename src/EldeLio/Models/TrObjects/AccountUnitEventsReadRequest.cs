/*
 * Carries the filter for reading one account's unit events: a from/to time span and the list of
 * event types to include.
 */
using System;
using System.Collections.Generic;
using EldeLio.Models.AdminObjects;
using EldeLio.Utils;
using EldeLio.Models.GridObjects;

namespace EldeLio.Models.TrObjects
{
    public class AccountUnitEventsReadRequest
    {
        public long AccountContainerPKey { get; set; }
        public DateTime FromTimestamp { get; set; }
        public DateTime ToTimestamp { get; set; }
        public List<EUnitEventType> UnitEvents { get; set; }
    }
}
