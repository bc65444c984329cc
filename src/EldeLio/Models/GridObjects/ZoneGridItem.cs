/*
 * One zone reading row within a unit's stop or event, with current, arrival and departure
 * temperatures and their display text.
 */
using System;

using EldeLio.Utils;

namespace EldeLio.Models.GridObjects
{
    public class ZoneGridItem
    {
        /// <summary>
        /// Arrival starts at float.MaxValue and departure at float.MinValue, so a value still at
        /// either extreme differs from any real reading.
        /// </summary>
        public ZoneGridItem()
        {
            ActualArrivalTemperature = float.MaxValue;
            ActualDepartureTemperature = float.MinValue;
        }

        public long AdminContainerPKey { get; set; }
        public long SPointPKey { get; set; }
        public long DeviceID { get; set; }
        public string DescriptionID { get; set; }
        public string Description { get; set; }

        public float Temperature { get; set; }
        public string TemperatureDisplay { get; set; }

        public float ActualArrivalTemperature { get; set; }
        public string ActualArrivalTemperatureDisplay { get; set; }

        public float ActualDepartureTemperature { get; set; }
        public string ActualDepartureTemperatureDisplay { get; set; }

        public DateTime Timestamp { get; set; }
        public string TimestampDisplay { get; set; }
    }
}
