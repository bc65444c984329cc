/*
 * A log entry of a temp lock result for a container and gateway device. The constructor stamps the
 * current UTC time, a Default result, geolocation key 0 and an empty Info, so a new entry never
 * has a null Info.
 */
using EldeLio.Utils;
using System;

namespace EldeLio.Models.TrObjects
{
	public class TempLockLog
	{
		public TempLockLog()
		{
			Timestamp = DateTime.UtcNow;
			TempLockResult = ETempLockResult.Default;
			GeolocationPKey = 0;
			Info = string.Empty;
		}

		public long PKey { get; set; }
		public long AdminContainerPKey { get; set; }
		public long AdminGatewayDeviceID { get; set; }
		public DateTime Timestamp { get; set; }
		public int GeolocationPKey { get; set; }
		public ETempLockResult TempLockResult { get; set; }
		public string Info { get; set; }
	}
}
