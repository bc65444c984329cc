/*
 * A stored stop of a container with planned and actual times, a position and optional location
 * keys, and a request and response for the last stops of a set of units.
 */
using System;
using System.Collections.Generic;
using EldeLio.Models.GridObjects;
using EldeLio.Models.TrObjects;

namespace EldeLio.Models.TrObjects
{
	/// <summary>
	/// Table UnitTrips safes all historical stops for a container.
	/// </summary>
	public class UnitStop
	{
		public UnitStop()
		{
			// The stop type defaults to Other. The nullable keys, planned times and heading start
			// null.
			StopType = EUnitStopType.Other;
		}

		public long PKey { get; set; }

		public long AdminContainerPKey { get; set; }
        public Nullable<long> AdminGatewayDeviceID { get; set; }

		public EUnitStopType StopType { get; set; }

		public Nullable<int> LocationPKey { get; set; }
		public Nullable<int> LocationAreaPKey { get; set; }

		/// <summary>
		/// Planned times are nullable while actual times are not, so an unset actual time reads as
		/// DateTime.MinValue.
		/// </summary>
		public Nullable<DateTime> PlannedArrival { get; set; }
		public DateTime ActualArrival { get; set; }

		public Nullable<DateTime> PlannedDeparture { get; set; }
		public DateTime ActualDeparture { get; set; }

		public double Latitude { get; set; }
		public double Longitude { get; set; }
		public Nullable<float> Heading { get; set; }
	}

	public class LastStopsByUnitsReadRequest
    {
        /// <summary>
        /// Only a list of unit keys is sent. The response pairs the stops found with an exception
        /// message.
        /// </summary>
        public List<long> UnitPKeys { get; set; }
    }

    public class LastStopsByUnitsReadResponse
    {
        public List<UnitStop> UnitStops { get; set; }
        public string ExceptionMessage { get; set; }
    }
}
