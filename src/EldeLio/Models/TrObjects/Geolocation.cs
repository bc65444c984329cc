/*
 * Describes one geofence with its shape data (center and radius, bounding box, optional line and
 * nodes) and decodes its arrival and departure configuration from two pairs of flag enums. Each
 * query method picks the arrival or departure set from its isArrival argument, casts it to a
 * 16-bit mask and tests one bit. The zone methods accept zones 1 to 3 and fall back to a fixed
 * answer for any other number. GetZoneTempLockMode combines CheckZoneDefaultsToSingle and
 * CheckZoneTurnsAutoLockOn in that order. The per-zone single data range keys are read and written
 * through GetZoneDefaultSinglePKey and SetZoneDefaultSinglePKey.
 */
using System.Collections.Generic;
using EldeLio.Models.AdminObjects;

namespace EldeLio.Models.TrObjects
{
    public class Geolocation
    {
        // caution: Constructor get executed!
        public Geolocation()
        {
            // Nodes start as an empty list; ZoneDataRanges is not set here and stays null until
            // assigned.
            GeolocationNodes = new List<GeolocationNode>();
            // Boundary trigger default values.
            ArrivalTriggers = EBoundaryTriggers.None;
            DepartureTriggers = EBoundaryTriggers.None;
            // ZoneTempLock default values.
            ArrivalTempLock = EZoneTempLock.Z1Off | EZoneTempLock.Z2Off | EZoneTempLock.Z3Off;
            // Arrival defaults to the Off flag for all three zones and departure to the On flag,
            // so on a new instance CheckZoneTurnsAutoLockOn reports false on arrival and true on
            // departure.
            DepartureTempLock = EZoneTempLock.Z1On | EZoneTempLock.Z2On | EZoneTempLock.Z3On;
        }

        public int PKey { get; set; }
        public int AdminOrgMasterPKey { get; set; }
        public EGeolocationType GeolocationType { get; set; }
        public string Description { get; set; }
        public byte rColor { get; set; }
        public byte gColor { get; set; }
        public byte bColor { get; set; }
        public float Alpha { get; set; }
        public bool HasLine { get; set; }
        public float LineAngle { get; set; }
        public float LineHorizontalMargin { get; set; }
        public float LineAreaDepth { get; set; }
        public double LineStartLatitude { get; set; }
        public double LineStartLongitude { get; set; }
        public double LineEndLatitude { get; set; }
        public double LineEndLongitude { get; set; }

        public double CenterLatitude { get; set; }
        public double CenterLongitude { get; set; }
        public double Radius { get; set; }

        /// <summary>
        /// These are latitude and longitude limits of the shape; this class only stores them and
        /// computes nothing from them.
        /// </summary>
        public double MinLatitude { get; set; }
        public double MaxLatitude { get; set; }
        public double MinLongitude { get; set; }
        public double MaxLongitude { get; set; }

        public bool IsPublic { get; set; }
        public List<GeolocationNode> GeolocationNodes { get; set; }

        // arrival
        public EBoundaryTriggers ArrivalTriggers { get; set; }
        /// <summary>
        /// Holds the per-zone On, Off, DefaultToSingle and TrendLock flags that the zone methods
        /// below read for arrival; DepartureTempLock plays the same role for departure.
        /// </summary>
        public EZoneTempLock ArrivalTempLock { get; set; }

        // arrival single specification data range pkeys per zone
        // one datarange per zone arrival temp lock config
        public int? ArrivalZ1SingleDataRangePKey { get; set; }
        public int? ArrivalZ2SingleDataRangePKey { get; set; }
        public int? ArrivalZ3SingleDataRangePKey { get; set; }

        //  departure
        public EBoundaryTriggers DepartureTriggers { get; set; }
        public EZoneTempLock DepartureTempLock { get; set; }

        // departure single specification data range pkeys per zone
        // one datarange per zone departure temp lock config
        public int? DepartureZ1SingleDataRangePKey { get; set; }
        public int? DepartureZ2SingleDataRangePKey { get; set; }
        public int? DepartureZ3SingleDataRangePKey { get; set; }

        // max allowable temperature diff per gps reported temp and boundary temp specs
        public float? MaxTempLockDiff { get; set; }

        // zone single and multi spec data range pkeys are here
        public List<ZoneDataRange> ZoneDataRanges { get; set; }

        /// <summary>
        /// StartTrip is tested first, so a mask holding both StartTrip and EndTrip yields
        /// StartTrip. With neither flag set the result is None, and the other bits in the mask are
        /// ignored.
        /// </summary>
        public EBoundaryTriggers CheckTripLogic(bool isArrival)
        {
            ushort triggers = (ushort)(isArrival ? ArrivalTriggers : DepartureTriggers);

            if ((triggers & (ushort)EBoundaryTriggers.StartTrip) > 0)
                return EBoundaryTriggers.StartTrip;
            else if ((triggers & (ushort)EBoundaryTriggers.EndTrip) > 0)
                return EBoundaryTriggers.EndTrip;
            else return EBoundaryTriggers.None;
        }

        /// <summary>
        /// Reports Notify when that bit is set for the chosen direction and None otherwise; the
        /// trip and temp-lock bits in the same mask do not affect the result.
        /// </summary>
        public EBoundaryTriggers CheckNotificationsLogic(bool isArrival)
        {
            ushort triggers = (ushort)(isArrival ? ArrivalTriggers : DepartureTriggers);

            if ((triggers & (ushort)EBoundaryTriggers.Notify) > 0)
                return EBoundaryTriggers.Notify;
            else return EBoundaryTriggers.None;
        }

        /// <summary>
        /// Tests the TempLock bit of zone 1, 2 or 3 in the chosen trigger mask; any other zone
        /// number returns false.
        /// </summary>
        public bool CheckZoneLockTriggerEnabled(bool isArrival, int zone)
        {
            bool result = false;
            ushort triggers = (ushort)(isArrival ? ArrivalTriggers : DepartureTriggers);

            switch (zone)
            {
                case 1:
                    result = ((triggers & (ushort)EBoundaryTriggers.TempLockZ1) > 0);
                    break;
                case 2:
                    result = ((triggers & (ushort)EBoundaryTriggers.TempLockZ2) > 0);
                    break;
                case 3:
                    result = ((triggers & (ushort)EBoundaryTriggers.TempLockZ3) > 0);
                    break;
            }

            return result;
        }

        // boundary on, single, auto
        public EZoneTempLockMode GetZoneTempLockMode(bool isArrival, int zoneId)
        {
            // DefaultToSingle wins over the On and Off flags, so a zone with both DefaultToSingle
            // and On set reports DefaultToSingle. Only when that flag is absent does the auto-lock
            // check choose between AutoSelectRange and DefaultToEmpty. As a result, a departure
            // zone with neither On nor Off set gets AutoSelectRange, while an arrival zone in the
            // same state gets DefaultToEmpty.
            if (CheckZoneDefaultsToSingle(isArrival, zoneId))
                return EZoneTempLockMode.DefaultToSingle;
            else if (CheckZoneTurnsAutoLockOn(isArrival, zoneId))
                return EZoneTempLockMode.AutoSelectRange;
            else
                return EZoneTempLockMode.DefaultToEmpty;
        }

        /// <summary>
        /// Returns the arrival or departure single data range key for zones 1 to 3 and null for any
        /// other zone, so null means either that no key is stored or that the zone is unsupported.
        /// </summary>
        public int? GetZoneDefaultSinglePKey(bool isArrival, int zoneId)
        {
            switch (zoneId)
            {
                case 1:
                    return (isArrival) ? this.ArrivalZ1SingleDataRangePKey : this.DepartureZ1SingleDataRangePKey;
                case 2:
                    return (isArrival) ? this.ArrivalZ2SingleDataRangePKey : this.DepartureZ2SingleDataRangePKey;
                case 3:
                    return (isArrival) ? this.ArrivalZ3SingleDataRangePKey : this.DepartureZ3SingleDataRangePKey;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Writes the key into the matching arrival or departure property. Passing null clears it,
        /// and a zone outside 1 to 3 changes nothing and raises no error.
        /// </summary>
        public void SetZoneDefaultSinglePKey(bool isArrival, int zoneId, int? dataRangePKey)
        {
            switch (zoneId)
            {
                case 1:
                    if (isArrival)
                        this.ArrivalZ1SingleDataRangePKey = dataRangePKey;
                    else
                        this.DepartureZ1SingleDataRangePKey = dataRangePKey;
                    break;
                case 2:
                    if (isArrival)
                        this.ArrivalZ2SingleDataRangePKey = dataRangePKey;
                    else
                        this.DepartureZ2SingleDataRangePKey = dataRangePKey;
                    break;
                case 3:
                    if (isArrival)
                        this.ArrivalZ3SingleDataRangePKey = dataRangePKey;
                    else
                        this.DepartureZ3SingleDataRangePKey = dataRangePKey;
                    break;
            }
        }

        /// <summary>
        /// The On flag is tested before Off, so a zone with both flags set reports true.
        /// </summary>
        public bool CheckZoneTurnsAutoLockOn(bool isArrival, int zoneId)
        {
            // When neither flag is set, or the zone is not 1 to 3, the answer falls back to the
            // direction: false for arrival and true for departure. For example, a
            // DepartureTempLock with no zone 3 flags gives true for zone 3.
            bool result = !isArrival;
            EZoneTempLock ZoneTempLock = (isArrival) ? ArrivalTempLock : DepartureTempLock;

            switch (zoneId)
            {
                case 1:
                    if (((ushort)ZoneTempLock & (ushort)EZoneTempLock.Z1On) > 0)
                    {
                        result = true;
                    }
                    else if (((ushort)ZoneTempLock & (ushort)EZoneTempLock.Z1Off) > 0)
                    {
                        result = false;
                    }
                    break;
                case 2:
                    if (((ushort)ZoneTempLock & (ushort)EZoneTempLock.Z2On) > 0)
                    {
                        result = true;
                    }
                    else if (((ushort)ZoneTempLock & (ushort)EZoneTempLock.Z2Off) > 0)
                    {
                        result = false;
                    }
                    break;
                case 3:
                    if (((ushort)ZoneTempLock & (ushort)EZoneTempLock.Z3On) > 0)
                    {
                        result = true;
                    }
                    else if (((ushort)ZoneTempLock & (ushort)EZoneTempLock.Z3Off) > 0)
                    {
                        result = false;
                    }
                    break;
            }

            return result;
        }

        /// <summary>
        /// Tests the DefaultToSingle flag of zone 1, 2 or 3 in the arrival or departure temp lock;
        /// other zones return false.
        /// </summary>
        public bool CheckZoneDefaultsToSingle(bool isArrival, int zoneId)
        {
            EZoneTempLock ZoneTempLock = (isArrival) ? ArrivalTempLock : DepartureTempLock;
            bool result = false;

            switch (zoneId)
            {
                case 1:
                    if (((ushort)ZoneTempLock & (ushort)EZoneTempLock.Z1DefaultToSingle) > 0)
                    {
                        result = true;
                    }
                    break;
                case 2:
                    if (((ushort)ZoneTempLock & (ushort)EZoneTempLock.Z2DefaultToSingle) > 0)
                    {
                        result = true;
                    }
                    break;
                case 3:
                    if (((ushort)ZoneTempLock & (ushort)EZoneTempLock.Z3DefaultToSingle) > 0)
                    {
                        result = true;
                    }
                    break;
            }

            return result;
        }

        /// <summary>
        /// Tests the zone's TrendLock flag. GetZoneTempLockMode does not read this flag, so the two
        /// are independent. Zones outside 1 to 3 return false.
        /// </summary>
        public bool CheckZoneUsesTrendLock(bool isArrival, int zoneId)
        {
            bool result = false;
            EZoneTempLock ZoneTempLock = (isArrival) ? ArrivalTempLock : DepartureTempLock;

            switch (zoneId)
            {
                case 1:
                    result = ((ushort)ZoneTempLock & (ushort)EZoneTempLock.Z1TrendLock) > 0;
                    break;
                case 2:
                    result = ((ushort)ZoneTempLock & (ushort)EZoneTempLock.Z2TrendLock) > 0;
                    break;
                case 3:
                    result = ((ushort)ZoneTempLock & (ushort)EZoneTempLock.Z3TrendLock) > 0;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Any non-null MaxTempLockDiff counts as an override, including zero, since only null is
        /// tested.
        /// </summary>
        public bool HasTempLockDiffOverride()
        {
            return this.MaxTempLockDiff != null;
        }
    }
}
