/*
 * Requests detail rows for one admin container within an account, between two timestamps.
 */
using System;

using EldeLio.Models.AdminObjects;

namespace EldeLio.Models.TrObjects
{
    public class UnitUtilDetailGridItemsReadRequest
    {
        public UnitUtilDetailGridItemsReadRequest()
        {
            // ReturnUnitStops stays false unless the caller sets it.
            ReturnUnitStops = false;
        }

        public long AccountContainerPKey { get; set; }

        public long AdminContainerPKey { get; set; }

        public DateTime FromTimestamp { get; set; }

        public DateTime ToTimestamp { get; set; }

        public bool ReturnUnitStops { get; set; }
    }
}
