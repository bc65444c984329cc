/*
 * One stored unit event, keyed by container with optional gateway device, SPoint and location
 * keys, and a response wrapping grid items of such events with an error message.
 */
using EldeLio.Models.GridObjects;
using System;
using System.Collections.Generic;

namespace EldeLio.Models.TrObjects
{
	/// <summary>
	/// Table UnitEvents safes all historical events.
	/// </summary>
	public class UnitEvent
	{
		public UnitEvent()
		{
			// The type defaults to Other, and the location, area, SPoint and value fields start
			// null, so an event refers to a place or carries a value only once these are set.
			EventType = EUnitEventType.Other;
			LocationPKey = null;
			LocationAreaPKey = null;
			AdminSPointPKey = null;
			EventValue = null;
		}

		public long PKey { get; set; }
		public long AdminContainerPKey { get; set; }
		public Nullable<long> AdminGatewayDeviceID { get; set; }
		public Nullable<long> AdminSPointPKey { get; set; }
		public DateTime Timestamp { get; set; }
		public EUnitEventType EventType { get; set; }
		public Nullable<Double> EventValue { get; set; }
		public Nullable<int> LocationPKey { get; set; }
		public Nullable<int> LocationAreaPKey { get; set; }
	}

	public class UnitEventGridItemsReadResponseData
	{
		public List<UnitEventGridItem> UnitEventGridItems { get; set; }
		public string ErrorMessage { get; set; }
	}
}
