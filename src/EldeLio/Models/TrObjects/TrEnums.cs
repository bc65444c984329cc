/*
 * Numeric codes for transport tracking: asset, motion, door and reefer states, unit kinds,
 * geolocation and stop types, unit event kinds, and GPS and Wi-Fi settings. Two short-based flag
 * sets cover boundary triggers and per-zone temperature locks.
 */
using System;

namespace EldeLio.Models.TrObjects
{
    public enum EAssetStatus
    {
        Unknown = 0,
        StoppedPowered = 1,
        StoppedNotPowered = 2,
        Motion = 3,
    }

    /// <summary>
    /// Open starts at 1, so default(EAuthType) matches no member.
    /// </summary>
    public enum EAuthType
    {
        Open = 1,
        WPA2 = 2,
        Auto = 3,
    }

    /// <summary>
    /// Same numbers and names as EUnitStopType: Other 0, InLocation 1, InLocationArea 2 and Outside
    /// 3.
    /// </summary>
    public enum EBStayType
    {
        Other = 0,
        InLocation = 1,
        InLocationArea = 2,
        Outside = 3,
    }

    /// <summary>
    /// Bits combine with OR inside a short. A boundary that starts and ends trips and also notifies
    /// holds StartTrip | EndTrip | Notify = 1 + 2 + 32 = 35.
    /// </summary>
    [Flags]
    public enum EBoundaryTriggers : short
    {
        None = 0,
        StartTrip = 1,
        EndTrip = 2,
        Z1Enabled = 4,
        Z2Enabled = 8,
        Z3Enabled = 16,
        Notify = 32,
        TempLockZ1 = 64,
        TempLockZ2 = 128,
        TempLockZ3 = 256,
    }

    public enum EGeolocationFunction
    {
        Other = 0,
        Loading = 1,
        Unloading = 2,
        LoadingOrUnloading = 3,
        Parking = 4,
        Maintenance = 5,
    }

    public enum EGeolocationType
    {
        PointWithRadius = 1,
        Polygon = 2,
    }

    public enum EGpsDataProcStatus
    {
        NotProcessed = 0,
        InProcessing = 1,
        Processed = 2,
        Error = 3,
    }

    public enum EGpsMode
    {
        Disabled = 0,
        LowResolution = 1,
        HighResolution = 2,
    }

    public enum ELocationCategory
    {
        Unknown = 0,
        Farm = 1,
        Manufacturing = 2,
        Warehouse = 3,
        Retail = 4,
        Yard = 5,
        ShipmentPoint = 6,
        InspectionPoint = 7,
        MaintenancePoint = 8,
        Backhaul = 9,
    }

    public enum EMidlandShipmentsProcStatus
    {
        NotProcessed = 0,
        InProcessing = 1,
        Processed = 2,
        Ignored = 3,
        AccError = 4,
        Exception = 5,
    }

    public enum EMotionState
    {
        Unknown = 0,
        Stopped = 1,
        InMotion = 2,
    }

    public enum EShipmentLeg
    {
        Single = 0,
        Segment = 1,
        Master = 2,
    }

    public enum ETempLockResult
    {
        Default = 0,
        Completed = 1,
        NoZoneDataRanges = 2,
        DataTooOld = 3,
    }

    public enum ETrReeferType
    {
        OtherStandard = 0,
        CarrierStandard = 1,
        ThermoKingStandard = 2,
    }

    public enum ETrUnitClass
    {
        Trailer = 0,
        StraightTruck = 1,
        Container = 2,
    }

    public enum ETrUnitType
    {
        Refrigerated = 0,
        Dry = 1,
    }

    public enum EUnitDoorState
    {
        Unknown = 0,
        Closed = 1,
        Open = 2,
    }

    /// <summary>
    /// Paired events take adjacent numbers, with opening odd and closing even for doors, for
    /// example RollDoorOpened 9 and RollDoorClosed 10. ReeferRunOn 7 and ReeferRunOff 8 follow the
    /// same on-then-off order.
    /// </summary>
    public enum EUnitEventType
    {
        Other = 0,
        Stopped = 1,
        StartedMoving = 2,
        EnteredLocation = 3,
        LeftLocation = 4,
        EnteredLocationArea = 5,
        LeftLocationArea = 6,
        ReeferRunOn = 7,
        ReeferRunOff = 8,
        RollDoorOpened = 9,
        RollDoorClosed = 10,
        SwingDoor1Opened = 11,
        SwingDoor1Closed = 12,
        SwingDoor2Opened = 13,
        SwingDoor2Closed = 14,
        SwingDoor3Opened = 15,
        SwingDoor3Closed = 16,
        ReeferOnOn = 17,
        ReeferOnOff = 18,
        ReeferOnTimeUpdate = 19,
        ReeferRunTimeUpdate = 20,
        ReeferStandbyOn = 21,
        ReeferStandbyOff = 22,
        ReeferStandbyTimeUpdate = 23,
        FuelLevelChanged = 24,
        FuelRefueled = 25,
    }

    public enum EUnitReeferState
    {
        Unknown = 0,
        Off = 1,
        On = 2,
    }

    public enum EUnitStopType
    {
        Other = 0,
        InLocation = 1,
        InLocationArea = 2,
        Outside = 3,
    }

    /// <summary>
    /// No member is 0, and each zone has separate On and Off bits, so both or neither may be set.
    /// Bits follow the zone number: Z1On to Z3On are 1, 4 and 16, each Off is the next bit up,
    /// TrendLock is 64, 128 and 256, and DefaultToSingle is 512, 1024 and 2048. For example, Z1On |
    /// Z2Off | Z3TrendLock is 1 + 8 + 256 = 265.
    /// </summary>
    [Flags]
    public enum EZoneTempLock : short
    {
        Z1On = 1,
        Z1Off = 2,
        Z2On = 4,
        Z2Off = 8,
        Z3On = 16,
        Z3Off = 32,
        Z1TrendLock = 64,
        Z2TrendLock = 128,
        Z3TrendLock = 256,
        Z1DefaultToSingle = 512,
        Z2DefaultToSingle = 1024,
        Z3DefaultToSingle = 2048,
    }

    /// <summary>
    /// Starts at 1, so the default 0 matches no mode.
    /// </summary>
    public enum EZoneTempLockMode
    {
        DefaultToEmpty = 1,
        DefaultToSingle = 2,
        AutoSelectRange = 3,
    }
}
