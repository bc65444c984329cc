/*
 * Request for trips of the listed containers in an account, starting from StartDate with an
 * optional EndDate, and a response holding the trips and an error message.
 */
using System;
using System.Collections.Generic;

namespace EldeLio.Models.TrObjects
{
	public class UnitsTripsReadRequest
	{
		public long AccountContainerPKey { get; set; }
		public List<long> AdminContainerPKeys { get; set; }
		public DateTime StartDate { get; set; }
		public Nullable<DateTime> EndDate { get; set; }
	}

	public class UnitsTripsReadResponseData
	{
		public List<UnitTrip> UnitTrips { get; set; }
		public string ErrorMessage { get; set; }
	}
}
