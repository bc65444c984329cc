/*
 * One grid row for a unit's stop: where it stopped, the planned and actual arrival and departure
 * times with their display text, its position and heading, and the zone rows for that stop. Each
 * time value has a paired string display member that is filled separately.
 */
using System;
using System.Collections.Generic;

using EldeLio.Utils;
using EldeLio.Models.TrObjects;

namespace EldeLio.Models.GridObjects
{
    public class UnitStopGridItem
    {
        /// <summary>
        /// ZoneGridItems starts as an empty list, so rows can be added without a null check.
        /// </summary>
        public UnitStopGridItem()
        {
            ZoneGridItems = new List<ZoneGridItem>();
        }

        public long PKey { get; set; }
        public long AdminContainerPKey { get; set; }
        public string UnitDescriptionID { get; set; }
        public string UnitDescription { get; set; }
        public long? AdminGatewayDeviceID { get; set; }

        public EUnitStopType StopType { get; set; }
        public string StopTypeLabel { get; set; }

        public int? LocationPKey { get; set; }
        public string LocationDescription { get; set; }
        public ELocationCategory LocationCategory { get; set; }

        public int? LocationAreaPKey { get; set; }
        public string LocationAreaDescription { get; set; }

        /// <summary>
        /// Planned times are nullable, while actual times are plain DateTime values.
        /// </summary>
        public DateTime? PlannedArrival { get; set; }
        public string PlannedArrivalDisplay { get; set; }

        public DateTime ActualArrival { get; set; }
        public string ActualArrivalDisplay { get; set; }

        public DateTime? PlannedDeparture { get; set; }
        public string PlannedDepartureDisplay { get; set; }

        public DateTime ActualDeparture { get; set; }   // N/A if MinValue
        public string ActualDepartureDisplay { get; set; }
        public string DurationDisplay { get; set; }

        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public float? Heading { get; set; }    // Direction travelled - 0 ... 360

        public bool IsLocation { get; set; }
        public List<ZoneGridItem> ZoneGridItems { get; set; }
    }
}
