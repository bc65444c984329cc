/*
 * Request for one container's temp lock log entries in a time range, and a response carrying the
 * entries plus an error message. The fields match TempLockLogsReadRequest and
 * TempLockLogsReadResponseData.
 */
using EldeLio.Utils;
using System;
using System.Collections.Generic;

namespace EldeLio.Models.TrObjects
{
	public class TempLocksLogReadRequest
    {
        public long AdminContainerPKey { get; set; }
        public DateTime FromTimestamp { get; set; }
	    public DateTime ToTimestamp { get; set; }
    }

	public class TempLocksLogReadResponse
	{
		public List<TempLockLog> TempLockLogs { get; set; }
		public string ErrorMessage { get; set; }
	}
}
