/*
 * One grid row for a run of consecutive GPS records of a unit, with its time span, its speed and
 * dilution ranges and the record count.
 */
using System;
using EldeLio.Models.AdminObjects;

namespace EldeLio.Models.TrObjects
{
    public class GpsStallGridItem
    {
        public string AccountDescription { get; set; }
        public string UnitDescription { get; set; }
        public long UnitPKey { get; set; }
        public long DeviceID { get; set; } 

        /// <summary>
        /// Coordinates are float here, narrower than the double used on GpsData.
        /// </summary>
        public float Latitude { get; set; }
        public float Longitude { get; set; }

        public DateTime StartTimestamp { get; set; }
        public DateTime EndTimestamp { get; set; }

        /// <summary>
        /// Preformatted text kept beside the DateTime values for display.
        /// </summary>
        public string StartTimestampDisplay { get; set; }
        public string EndTimestampDisplay { get; set; }

        public float MinSpeed { get; set; }
        public float MaxSpeed { get; set; }

        public float MinDilution { get; set; }
        public float MaxDilution { get; set; }

        public int TotalConsecutiveRecords { get; set; }
    }
}
