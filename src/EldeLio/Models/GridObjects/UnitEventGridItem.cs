/*
 * One grid row for a unit event, with its time, event type, location and area, plus the zone rows
 * that go with it; display strings hold the formatted time and the type label.
 */
using System;
using System.Collections.Generic;

using EldeLio.Utils;
using EldeLio.Models.TrObjects;

namespace EldeLio.Models.GridObjects
{
    public class UnitEventGridItem
    {
        /// <summary>
        /// The list starts empty, so zone rows can be added directly without a null check.
        /// </summary>
        public UnitEventGridItem()
        {
            ZoneGridItems = new List<ZoneGridItem>();
        }

        public long AdminContainerPKey { get; set; }
        public string UnitDescriptionID { get; set; }
        public string UnitDescription { get; set; }
        public long? AdminGatewayDeviceID { get; set; }
        public DateTime Timestamp { get; set; }

        public string TimestampDisplay { get; set; }
        public EUnitEventType EventType { get; set; }

        public string EventTypeLabel { get; set; }
        public string LocationDescription { get; set; }
        public string LocationAreaDescription { get; set; }

        public List<ZoneGridItem> ZoneGridItems { get; set; }
    }
}
