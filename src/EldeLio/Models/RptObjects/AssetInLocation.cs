/*
 * Describes one unit's placement for a location report. It holds the unit's current location and
 * arrival, BStay location and area keys with their arrivals, the last GPS fix and motion state, an
 * outside position, and a total duration in three forms. Status is carried twice as EAssetStatus,
 * and UnitStateGridItems holds per-unit state rows. No member is derived from another here;
 * whoever builds the object fills each one.
 */
using System;
using System.Collections.Generic;

using EldeLio.Models.TrObjects;

namespace EldeLio.Models.RptObjects
{
    public class AssetInLocation
    {
        public long AdminContainerPKey { get; set; }
        public string UnitDescriptionID { get; set; }
        public string UnitDescription { get; set; }
        public int? LocationPKey { get; set; }
        public DateTime? LocationArrival { get; set; }
        public int? BStayLocationPKey { get; set; }
        public DateTime? BStayLocationArrival { get; set; }
        public int? BStayLocationAreaPKey { get; set; }
        public DateTime? BStayLocationAreaArrival { get; set; }
        public int? BStayLocationAreaLocationPKey { get; set; }
        public string StatusDisplay { get; set; }
        public string LocationDescription { get; set; }
        public int TotalUnits { get; set; }

        public String NearestCity { get; set; }
        public EMotionState? MotionState { get; set; }
        public DateTime? LastGpsTimestamp { get; set; }
        public float? LastLatitude { get; set; }
        public float? LastLongitude { get; set; }
        public double? LastSpeed { get; set; }
        public DateTime? OutsideArrival { get; set; }
        public float? OutsideLatitude { get; set; }
        public float? OutsideLongitude { get; set; }
        /// <summary>
        /// TotalDuration, TotalDurationHours and TotalDurationExportFormat are set independently;
        /// this class does not keep them consistent.
        /// </summary>
        public string TotalDuration { get; set; }
        public double TotalDurationHours { get; set; }
        public string TotalDurationExportFormat { get; set; }
        public EAssetStatus AssetStatus { get; set; }
        public EAssetStatus AssetStatusDisplay { get; set; }
        public List<UnitStateGridItem> UnitStateGridItems { get; set; }

        /// <summary>
        /// Unknown is 0, so an unset AssetStatus reads as Unknown.
        /// </summary>
        public enum EAssetStatus
        {
            Unknown,
            StoppedPowered,
            StoppedNotPowered,
            Motion
        }

    }

}
