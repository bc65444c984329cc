/*
 * Request keyed by an account container, and a response with a list of GpsData and an exception
 * message.
 */
using System.Collections.Generic;

namespace EldeLio.Models.TrObjects
{
	public class TopGpsDataReadRequest
	{
		public long AccountContainerPKey { get; set; }
	}

	public class TopGpsDataReadResponse
	{
		public List<GpsData> GpsDatas { get; set; }
		public string ExceptionMessage { get; set; }
	}
}
