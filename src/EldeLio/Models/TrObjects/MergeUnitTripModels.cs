/*
 * Request naming a container, a gateway device and a start and end date for merging unit trips,
 * and a response holding only the create-or-update result.
 */
using System;
using EldeLio.Models.AdminObjects;

namespace EldeLio.Models.TrObjects
{
	public class MergeUnitTripsCreateUpdateRequest
	{
		public long AdminContainerPKey {get; set;}
		public long AdminGatewayDeviceID { get; set; }
		public DateTime StartDate { get; set; }
		public DateTime EndDate { get; set; }
	}

	public class MergeUnitTripCreateUpdateResponse
	{
		public CreateUpdateObjectResult Result { get; set; }
	}
}
