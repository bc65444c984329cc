using System;
using System.Collections.Generic;
using EldeLio.Models.GridObjects;
using EldeLio.Utils;

namespace EldeLio.Models.TrObjects
{
	/// <summary>
	/// Grid items derived call.
	/// </summary>
	public class ReeferTotalsReadRequest 
	{
        /// <summary>
        /// Required. Selects the account whose cooling-unit totals are read.
        /// </summary>
        public long AccountContainerPKey { get; set; }
        /// <summary>
        /// Optional, nullable, if null then all units for an account. If set, only for the unit.
        /// </summary>
        public long? UnitContainerPKey { get; set; }
		/// <summary>
		/// FromTimestamp and ToTimestamp bound the period over which totals are summed.
		/// </summary>
		public DateTime FromTimestamp { get; set; }
		public DateTime ToTimestamp { get; set; }
	}

	public class ReeferTotalsReadResponse
	{
		public List<ReeferTotalsGridItem> ReeferTotals { get; set; }
		public string ExceptionMessage { get; set; }
	}
}
