/*
 * Request for reefer run time totals of an account, optionally for one unit, over a time range.
 */
using System;

namespace EldeLio.Models.TrObjects
{
	public class TotalReeferRunTimesReadRequest
	{
		public long AccountContainerPKey { get; set; }
		public long? UnitContainerPKey { get; set; }
		/// <summary>
		/// Read-only and fixed, so each instance reports ReeferRunOn and ReeferRunOff and nothing
		/// can change them.
		/// </summary>
		public EUnitEventType ReeferRunOn { get { return EUnitEventType.ReeferRunOn; } }
		public EUnitEventType ReeferRunOff { get { return EUnitEventType.ReeferRunOff; } }
		public DateTime FromTimestamp { get; set; }
		public DateTime ToTimestamp { get; set; }
	}
}
