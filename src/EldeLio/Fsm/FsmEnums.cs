/*
 * Numeric codes for the task and check workflow: action and response kinds, corrective-action
 * modes, schedule item and alert states, task time frames, group kinds, and the permission
 * identifiers that gate navigation, reports and admin functions. Every member has an explicit
 * number, so a cast or comparison sees the number and not the declaration order.
 */
namespace EldeLio.Fsm
{
    public enum EActionResponseType
    {
        Missed = 0,
        Responded = 1,
        NotApplicable = 2,
    }

    /// <summary>
    /// Starts at 1, so default(EActionType), which is 0, matches no member.
    /// </summary>
    public enum EActionType
    {
        Survey = 1,
        Checkbox = 2,
        YesNo = 3,
        FreeText = 4,
        Number = 5,
        TempProbe = 6,
    }

    public enum ECorrActionType
    {
        None = 0,
        Default = 1,
        Below = 2,
        Both = 3,
    }

    /// <summary>
    /// Uses the same numbers as EScheduleItemType for Unknown, Probe and Actionable (0, 2 and 3),
    /// and puts Sensor at 1 where that enum has SPoint.
    /// </summary>
    public enum EEntityType
    {
        Unknown = 0,
        Sensor = 1,
        Probe = 2,
        Actionable = 3,
    }

    /// <summary>
    /// Ok is 0, so a default-initialized alert type reads as Ok.
    /// </summary>
    public enum EFsmScheduleItemAlertType
    {
        Ok = 0,
        Missed = 1,
        Unscheduled = 2,
        OutOfRange = 3,
        Empty = 4,
        Scheduled = 5,
        Due = 6,
        Skipped = 7,
    }

    public enum EGroupType
    {
        User = 0,
        ReportView = 1,
    }

    /// <summary>
    /// Numbers cluster by area, mostly under an entry whose value is a round hundred. ReportNav is
    /// 300 and its reports start at 301, TransportNav is 600 with 601 onward, and MobileNav is 800
    /// with 801 to 807. Declaration order does not follow the numbers: ReportQualityChecks 301 is
    /// listed after TasksNav 700. Enum.GetValues returns members sorted by number, not in the
    /// listed order.
    /// </summary>
    public enum EPermissionEntity
    {
        AlertNav = 100,
        SensorNav = 200,
        ReportNav = 300,
        ReportWeeklyAudit = 303,
        ReportSensorPoints = 304,
        ReportTempHistory = 305,
        ReportCorrectiveActions = 306,
        ReportViewAlerts = 307,
        ReportSampleTempHistory = 308,
        ReportTempGraphs = 309,
        ReportAccessPoints = 310,
        ReportAssetsLocation = 311,
        ReportViewMap = 312,
        ReportSampleTemperatureDailySummary = 313,
        ReportNotificationLogs = 314,
        ReportNetworkHealth = 506,
        ReportHotFoodRecordHistory = 316,
        ReportDailyDetailLogWithCA = 317,
        TasksNav = 700,
        ReportQualityChecks = 301,
        ReportQualityChecksBarChart = 302,
        ReportScheduledQualityChecks = 314,
        ReportWeeklyQualityChecks = 315,
        AdminNav = 400,
        AdminAccountSettings = 401,
        AdminManageSensors = 402,
        AdminManageAccessPoints = 403,
        AdminManageUnits = 404,
        AdminManageAccountSPProfiles = 405,
        AdminManageTasks = 406,
        AdminManageUsers = 407,
        AdminManageNotifications = 408,
        AdminManageActionables = 409,
        AdminManageScheduledReports = 410,
        AdminInstallerTools = 1500,
        HACCPNav = 500,
        ReportHACCPDailyDetailLog = 501,
        ReportHACCPUnitDetailLog = 502,
        ReportNISTCertificate = 503,
        ReportSPointAuditDetail = 505,
        TransportNav = 600,
        ReportTransportUnitStops = 601,
        ReportTransportUnitEvents = 602,
        ReportTransportUnitTrips = 603,
        ReportTransportUnitLocations = 604,
        TransportReportExclusive = 1100,
        ReportExclusiveShipmentsReceiver = 605,
        ReportExclusiveShipper = 606,
        ShipmentsReceiver = 608,
        ShipmentsShipper = 611,
        ShipmentsSupervisor = 613,
        ReportTransportAssetsInYard = 614,
        ReportTransportUnitHubometer = 615,
        ReportTransportCustomerDelivery = 616,
        ReportTransportUnitUtilization = 617,
        ReportTransportForkLiftHours = 618,
        ReportTransportReeferDetailSummary = 619,
        ReportTransportFuel = 620,
        ReportTransportCustomerDeliveryLoadingDock = 621,
        MobileNav = 800,
        MobileLoginToApp = 801,
        MobileLaunchColdChain = 802,
        MobilePerformTasks = 803,
        MobilePerformUnscheduledChecks = 804,
        MobileConfigureEquipment = 805,
        MobileRestrictionReadOnlyUser = 806,
        MobileRestrictionTasksOnlyUser = 807,
        OrgAdminManageActionables = 901,
        OrgAdminManageDataRanges = 902,
        OrgAdminManageSPointControlList = 903,
        OrgAdminManageCorrectiveActionCategories = 904,
        OrgAdminManageUserGroups = 905,
        OrgAdminManageReportViews = 906,
        OrgAdminManageLabels = 907,
        StandardExclusive = 1400,
        StandardExclusiveInstallerTools = 1401,
        StandardExclusiveNetworkHealthTool = 1402,
        SystemEditingEnabled = 1001,
        SystemAccountSelection = 1002,
        InternalProduction = 2000,
        InternalProductionReports = 2001,
        DishguardNav = 1202,
        ReportExclusiveDishguard = 1201,
        MasterShipmentsNav = 1300,
        MasterShipmentFileUploads = 1301,
    }

    /// <summary>
    /// Manual is 0, so a default source reads as Manual.
    /// </summary>
    public enum EResponseSource
    {
        Manual = 0,
        ProbeBLE = 1,
    }

    public enum EScheduleItemType
    {
        Unknown = 0,
        SPoint = 1,
        Probe = 2,
        Actionable = 3,
    }

    /// <summary>
    /// AdHoc is 0, so an unset time frame reads as AdHoc, and the periodic frames run from 1 for
    /// hourly to 5 for yearly.
    /// </summary>
    public enum ETaskTimeFrame
    {
        AdHoc = 0,
        Hourly = 1,
        Daily = 2,
        Weekly = 3,
        Monthly = 4,
        Yearly = 5,
    }
}
