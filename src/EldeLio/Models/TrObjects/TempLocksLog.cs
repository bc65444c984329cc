/*
 * Request for one container's temp lock log entries between two timestamps, and a response with
 * the entries and an error message. It has the same fields as TempLocksLogReadRequest and
 * TempLocksLogReadResponse.
 */
using EldeLio.Utils;
using System;
using System.Collections.Generic;

namespace EldeLio.Models.TrObjects
{
	public class TempLockLogsReadRequest
    {
        public long AdminContainerPKey { get; set; }
        public DateTime FromTimestamp { get; set; }
	    public DateTime ToTimestamp { get; set; }
    }

	public class TempLockLogsReadResponseData
	{
		public List<TempLockLog> TempLockLogs { get; set; }
		public string ErrorMessage { get; set; }
	}
}
