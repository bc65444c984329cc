/*
 * Numeric codes for account administration: outcomes of create, update and delete operations,
 * account and organization feature sets held as bit flags, and assorted status, type and setting
 * values. UserManagedAccess is an empty class. Enums marked Flags combine members with bitwise OR,
 * so each named bit has to stay a distinct power of two.
 */
using System;

namespace EldeLio.Models.AdminObjects
{
    /// <summary>
    /// Numbered 0 to 4 exactly like OverrideHoursSetting, with matching hour windows at 2, 3 and 4.
    /// </summary>
    public enum AlertingHoursSetting
    {
        NeverAlert = 0,
        AlwaysAlert = 1,
        OnlyOpHrs = 2,
        OnlyNonOpHrs = 3,
        OnlyCustomHrs = 4,
    }

    /// <summary>
    /// Created is 0, so an uninitialized result reads as success, and NotAttempted sits last at 4.
    /// </summary>
    public enum CreateObjectResult
    {
        Created = 0,
        FailAlreadyExists = 1,
        FailUnknownError = 2,
        FailPartiallyCreated = 3,
        NotAttempted = 4,
    }

    public enum CreateUpdateObjectResult
    {
        Created = 0,
        Updated = 1,
        FailUnknownError = 2,
        FailPartiallyCreated = 3,
        FailPartiallyUpdated = 4,
        FailNotFound = 5,
        NotAttempted = 6,
    }

    public enum DeleteObjectResult
    {
        Deleted = 0,
        FailNotFound = 1,
        FailUnknownError = 2,
        FailHasChildren = 3,
    }

    [Flags]
    public enum EAccountExtensions : uint
    {
        Empty = 0u,
        EnhancedAlerts = 1u,
    }

    /// <summary>
    /// Has no member for 0, so a value with no features set prints as 0. Tasks | HACCP gives 6 and
    /// shows as "Tasks, HACCP".
    /// </summary>
    [Flags]
    public enum EAccountFeatures : uint
    {
        Standard = 1u,
        Tasks = 2u,
        HACCP = 4u,
        Transport = 8u,
        ObmeTroTAPP = 16u,
        Maps = 32u,
        Dishguard = 64u,
        MasterShipments = 128u,
    }

    public enum EAccountStatus
    {
        Unknown = 0,
        Customer = 1,
        Pilot = 2,
        FieldTest = 3,
        Internal = 4,
        Cancelled = 5,
    }

    public enum EAlertTriggerMode
    {
        Disabled = 0,
        SystemDefault = 1,
        TimeRequired = 2,
        Instant = 3,
    }

    public enum EGatewayType
    {
        Wasp = 1,
        HCIIGateway = 2,
    }

    public enum ELabelCategory
    {
        None = 0,
    }

    /// <summary>
    /// Stored in a byte, so values have to fit 0 to 255.
    /// </summary>
    public enum ELanguage : byte
    {
        English = 0,
        French = 1,
        Spanish = 2,
    }

    public enum EMonitoredValueState : byte
    {
        Unknown = 0,
        Normal = 1,
        LowWarning = 2,
        HighWarning = 3,
        LowCritical = 4,
        HighCritical = 5,
    }

    /// <summary>
    /// Based on ulong, which leaves room for 64 separate bits; Sms | Call is 3.
    /// </summary>
    [Flags]
    public enum EOrgMasterFeatures : ulong
    {
        Empty = 0ul,
        Sms = 1ul,
        Call = 2ul,
        EnhancedAlerts = 4ul,
        TransportIntegration = 8ul,
    }

    public enum ERangeType
    {
        Temperature = 0,
        Humidity = 1,
        Other = 2,
    }

    public enum EReeferType
    {
        Alternator = 0,
        Generator = 1,
        uSensor = 2,
    }

    public enum ERequestType
    {
        ByKeyValuePairs = 0,
        ByAccountOrg = 1,
    }

    /// <summary>
    /// Temperature | Humidity | Reefer is 1 + 2 + 4 = 7, and the three swing doors take consecutive
    /// bits 16, 32 and 64.
    /// </summary>
    [Flags]
    public enum ESPointServices : ulong
    {
        Empty = 0ul,
        Temperature = 1ul,
        Humidity = 2ul,
        Reefer = 4ul,
        RollDoor = 8ul,
        SwingDoor1 = 16ul,
        SwingDoor2 = 32ul,
        SwingDoor3 = 64ul,
        FuelLevel = 128ul,
    }

    public enum ESmoothing
    {
        Unknown = 0,
        NoSmoothing = 1,
        Smoothing = 2,
    }

    public enum ESupportNoteType
    {
        Unknown = 0,
        NetworkHealth = 1,
    }

    public enum ESupportObjectType
    {
        Other = 0,
        SPoint = 1,
        Unit = 2,
        GPoint = 3,
        Account = 4,
    }

    public enum ESupportStatusType
    {
        Other = 0,
        Investigating = 1,
        Acknowledged = 2,
        Scheduled = 3,
        Resolved = 4,
        ResolvedMissingDamaged = 5,
    }

    /// <summary>
    /// Starts at 1, so default(EUsageType) is 0 and matches no member.
    /// </summary>
    public enum EUsageType
    {
        Automatic = 1,
        Sample = 2,
    }

    public enum HBContainerType
    {
        Unknown = 0,
        Account = 1,
        Unit = 2,
        Org = 3,
    }

    public enum OverrideHoursSetting
    {
        NeverOride = 0,
        AlwaysOride = 1,
        OnlyOpHrs = 2,
        OnlyNonOpHrs = 3,
        OnlyCustomHrs = 4,
    }

    /// <summary>
    /// Updated is 0, so a default value reads as success, as in the other result enums here.
    /// </summary>
    public enum UpdateObjectResult
    {
        Updated = 0,
        FailNotFound = 1,
        FailUnknownError = 2,
        FailPartiallyUpdated = 3,
        NotAttempted = 4,
        InvalidRequestType = 5,
        InvalidRequestParameters = 6,
    }

    public enum EAccountVertical
    {
        Unknown = 0,
    }

    public enum ENotificationTypes
    {
        Email = 0,
    }

    /// <summary>
    /// An account that a user manages besides the account they belong to.
    /// </summary>
    public class UserManagedAccess
    {
    }
}
