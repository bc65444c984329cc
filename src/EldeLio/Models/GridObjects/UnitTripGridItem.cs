/*
 * One grid row for a unit's trip, with keys, descriptions and start and end times. Each time has a
 * display string and a web string; the end date is nullable while the start date is not, and flags
 * mark deleted, automatic and boundary stay trips.
 */
using System;

using EldeLio.Utils;

namespace EldeLio.Models.GridObjects
{
    public class UnitTripGridItem
    {
        public string UnitPKeyToken { get; set; }
        public long PKey { get; set; }
        public long AccountContainerPKey { get; set; }
        public long AdminContainerPKey { get; set; }
        public long AdminGatewayDeviceID { get; set; }
        public string TripDescriptionID { get; set; }
        public string UnitDescriptionID { get; set; }
        public string UnitDescription { get; set; }
        public string Description { get; set; }
        public string CustomLink { get; set; }
        public DateTime CreationDate { get; set; }
        /// <summary>
        /// BsTripStartDate is nullable and kept separate from StartDate.
        /// </summary>
        public DateTime? BsTripStartDate { get; set; }
        public DateTime StartDate { get; set; }
        public string StartDateDisplay { get; set; }

        public string StartDateWeb { get; set; }
        public DateTime? EndDate { get; set; }
        public string EndDateDisplay { get; set; }
        public string EndDateWeb { get; set; }
        public string DurationDisplay { get; set; }

        public bool IsDeleted { get; set; }
        public bool AutoTrip { get; set; }
        public bool IsBoundaryStayTrip { get; set; }
    }
}
