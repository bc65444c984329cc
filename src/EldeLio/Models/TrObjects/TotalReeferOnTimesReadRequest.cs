/*
 * Request for reefer on time totals of an account, optionally for one unit, over a time range.
 */
using System;

namespace EldeLio.Models.TrObjects
{
	public class TotalReeferOnTimesReadRequest
	{
		public long AccountContainerPKey { get; set; }
		public long? UnitContainerPKey { get; set; }
		/// <summary>
		/// Read-only and fixed, so each instance reports ReeferOnOn and ReeferOnOff and nothing can
		/// change them.
		/// </summary>
		public EUnitEventType ReeferOnOn { get { return EUnitEventType.ReeferOnOn; } }
		public EUnitEventType ReeferOnOff { get { return EUnitEventType.ReeferOnOff; } }
		public DateTime FromTimestamp { get; set; }
		public DateTime ToTimestamp { get; set; }
	}
}
