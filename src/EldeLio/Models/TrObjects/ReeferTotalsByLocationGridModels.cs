using System;
using System.Collections.Generic;
using EldeLio.Models.GridObjects;
using EldeLio.Utils;

namespace EldeLio.Models.TrObjects
{
    /// <summary>
    /// Totals by location return the raw boundary stays and on/off events rather than summed
    /// figures.
    /// </summary>
    public class ReeferTotalsByLocationReadRequest 
    {
        /// <summary>
        /// Mandatory
        /// </summary>
        public long AccountContainerPKey { get; set; }

        /// <summary>
        /// Optional, nullable, if null then all units for an account. If set, only for the unit.
        /// </summary>
        public long? UnitContainerPKey { get; set; }

        /// <summary>
        /// Mandatory. The time segment to calculate for.
        /// </summary>
        public DateTime FromTimestamp { get; set; }

        /// <summary>
        /// Mandatory. The time segment to calculate for.
        /// </summary>
        public DateTime ToTimestamp { get; set; }

        /// <summary>
        /// Optional, nullable, if null then all locations considered. If a specific one, only this location considered.
        /// </summary>
        public int? LocationPKey { get; set; }

        /// <summary>
        /// Optional, nullable, if null then all locationareas for a location considered. If a specific one, only this locationarea considered.
        /// </summary>
        public int? LocationAreaPKey { get; set; }
    }

    /// <summary>
    /// ExceptionMessage carries a server-side failure text. The lists may then be empty or null.
    /// </summary>
    public class ReeferTotalsByLocationReadResponse
    {
        public List<BoundaryStay> BoundaryStays { get; set; }
        public List<GridObjects.TotalEventOnTimeGridItem> EventItems { get; set; }
        public string ExceptionMessage { get; set; }
    }
}
