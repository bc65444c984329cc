/*
 * One grid row pairing a unit's current GPS sample with the previous one. It gives both positions,
 * speeds and keys, the time gap between them and the distance.
 */
using System;
using EldeLio.Models.AdminObjects;

namespace EldeLio.Models.TrObjects
{
    public class GpsTimeGapGridItem
    {
        public string AccountDescription { get; set; }
        public string UnitDescription { get; set; }
        public long DeviceID { get; set; }
        public string DeviceHex { get; set; }

        public long UnitPKey { get; set; }
        public string CurrenTimestampDisplay { get; set; }
        public DateTime CurrentTimestamp { get; set; }
        public string PreviousTimestampDisplay { get; set; }
        public DateTime PreviousTimestamp { get; set; }
        public float CurrentLatitude { get; set; }
        public float CurrentLongitude { get; set; }

        public float PreviousLatitude { get; set; }
        public float PreviousLongitude { get; set; }

        public float CurrentSpeed { get; set; }
        public float PreviousSpeed { get; set; }

        public long CurrentGpsPKey { get; set; }
        public long PreviousGpsPKey { get; set; }

        /// <summary>
        /// The gap is a whole number of minutes, so any sub-minute part of the difference is not
        /// carried.
        /// </summary>
        public int GapInMinutes { get; set; }
        /// <summary>
        /// Distance is kept both as a number and as preformatted text for display.
        /// </summary>
        public double Distance { get; set; }
        public string DistanceDisplay { get; set; }

    }
}
