/*
 * Grid row of odometer readings per unit over a period, plus the read request and response for a
 * list of such rows. Each row pairs nullable raw start, end and delta values with string display
 * fields and carries a user odometer offset. The request filters by account, optionally by one
 * container, and by time range, labels and a look-back day count.
 */
using EldeLio.Models.GridObjects;
using System;
using System.Collections.Generic;
using EldeLio.Utils;

namespace EldeLio.Models.TrObjects
{
	#region Grid Items

	public class UnitOdometerGridItem
	{
		/// <summary>
		/// Start and end begin at 0.0 rather than null, while OdometerDelta stays null until it is
		/// set.
		/// </summary>
		public UnitOdometerGridItem()
		{
			// Clients handle presentation.
			StartOdometer = 0.0;		
			EndOdometer = 0.0;
		}

		public long AdminContainerPKey { get; set; }
		public long AdminGatewayDeviceID { get; set; }
		public string DeviceHexDisplay { get; set; }

        public string UnitDescriptionID { get; set; }
        public string UnitDescription { get; set; }

        public double UserOdometerOffset { get; set; }

		public Double? StartOdometer { get; set; }
		public string StartOdometerDisplay { get; set; }
		public Double? EndOdometer { get; set; }
		public string EndOdometerDisplay { get; set; }

		public Double? OdometerDelta { get; set; }
		public string OdometerDeltaDisplay { get; set; }
	}

	#endregion Grid Items

	#region Grid Items Read
	public class UnitOdometerGridItemsReadRequest
	{
		public long AccountContainerPKey { get; set; }
		/// <summary>
		/// Nullable, so a request can leave the single container unset and name only the account.
		/// </summary>
		public long? AdminContainerPKey { get; set; }
		public DateTime FromTimestamp { get; set; }
		public DateTime ToTimestamp { get; set; }
		public List<AdminObjects.HBLabel> Labels { get; set; }
		public int LookBackDays { get; set; }
	}

	public class UnitOdometerGridItemsReadResponseData
	{
		public List<UnitOdometerGridItem> UnitOdometerGridItems { get; set; }
		public string ErrorMessage { get; set; }
	}

	#endregion Grid Items Read

}
