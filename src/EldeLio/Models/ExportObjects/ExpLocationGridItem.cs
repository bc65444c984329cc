/*
 * One exported location row in which every column, numbers and flags included, is already text, so
 * values are written out exactly as given.
 */
using System;

namespace EldeLio.Models.ExportObjects
{
    public class ExpLocationGridItem
    {
        public String Description { get; set; }
        public String LocationArea { get; set; }
        public String AddressLine1 { get; set; }
		
        public String CustomLink { get; set; }
        public String LocationCategory { get; set; }
        public String GeolocationType { get; set; }
        /// <summary>
        /// Geometry columns hold a center with a radius, a box of min and max latitude and
        /// longitude, and a polygon point count, all as text.
        /// </summary>
        public String CenterLatitude { get; set; }
        public String CenterLongitude { get; set; }
        public String Radius { get; set; }
        public String MaxLatitude { get; set; }
        public String MaxLongitude { get; set; }
        public String MinLatitude { get; set; }
        public String MinLongitude { get; set; }
        public String TotalPolygoinPoints { get; set; }
        /// <summary>
        /// On-entry columns hold trip logic and arrival notification, and then, for each of three
        /// zones, an enabled flag, a TempLock and a TrendLock.
        /// </summary>
        public String OnEntryTripLogic { get; set; }
        public String OnEntryArrivalNotification { get; set; }
        public String OnEntryZone1Enabled { get; set; }
        public String OnEntryZone1TempLock { get; set; }
        public String OnEntryZone1TrendLock { get; set; }
        public String OnEntryZone2Enabled { get; set; }
        public String OnEntryZone2TempLock { get; set; }
        public String OnEntryZone2TrendLock { get; set; }
        public String OnEntryZone3Enabled { get; set; }
        public String OnEntryZone3TempLock { get; set; }
        public String OnEntryZone3TrendLock { get; set; }
        /// <summary>
        /// On-exit columns repeat the on-entry set one for one.
        /// </summary>
        public String OnExitTripLogic { get; set; }
        public String OnExitArrivalNotification { get; set; }
        public String OnExitZone1Enabled { get; set; }
        public String OnExitZone1TempLock { get; set; }
        public String OnExitZone1TrendLock { get; set; }
        public String OnExitZone2Enabled { get; set; }
        public String OnExitZone2TempLock { get; set; }
        public String OnExitZone2TrendLock { get; set; }
        public String OnExitZone3Enabled { get; set; }
        public String OnExitZone3TempLock { get; set; }
        public String OnExitZone3TrendLock { get; set; }
        /// <summary>
        /// Extended info stays a single text column at the end of the row.
        /// </summary>
        public String ExtendedInfo { get; set; }
    }
}
