/*
 * Requests for unit events in a time range, selected by one SPoint, by a list of SPoints, or by
 * one container. Also holds the response carrying the events and an error message.
 */
using EldeLio.Models.GridObjects;
using System;
using System.Collections.Generic;
using EldeLio.Utils;

namespace EldeLio.Models.TrObjects
{
	public class UnitEventsBySPointReadRequest
    {
        public long AccountContainerPKey { get; set; }
		public long AdminSPointPKey { get; set; }
		public DateTime FromTimestamp { get; set; }
		public DateTime ToTimestamp { get; set; }
	}

	/// <summary>
	/// Inherits AdminSPointPKey along with the account and time range, so this request carries both
	/// the single key and the list.
	/// </summary>
	public class UnitEventsBySPointsReadRequest : UnitEventsBySPointReadRequest
    {
        public List<long> AdminSPointPKeys { get; set; }
	}

	public class UnitEventsReadRequest 
	{
        public long AccountContainerPKey { get; set; }
		public long AdminContainerPKey { get; set; }
		public DateTime FromTimestamp { get; set; }
		public DateTime ToTimestamp { get; set; }
	}

	public class UnitEventsReadResponseData
	{
		public List<UnitEvent> UnitEvents { get; set; }
		public string ErrorMessage { get; set; }
	}
}
