/*
 * Numeric codes for reports, gateway configuration and shipment monitoring: file formats and
 * report names used by the exporter contract, gateway configuration slots and transaction states,
 * and result codes for creating, reading, starting, ending, updating and deleting Smi records and
 * their notes. Each result enum puts its success value at 0, so a default-initialized result reads
 * as success.
 */
namespace EldeLio.Models.RptObjects
{
    public enum AuditPeriod
    {
        AM = 0,
        PM = 1,
    }

    public enum EAssetsDisplay
    {
        All = 0,
        InTransit = 1,
        InYard = 2,
    }

    public enum EDeviceReportingState : byte
    {
        Unknown = 0,
        Reporting = 1,
        NonReporting = 2,
    }

    /// <summary>
    /// Unknown is 0, so an unset format matches no real file type; the five formats run from 1 to
    /// 5.
    /// </summary>
    public enum EFileFormat
    {
        Unknown = 0,
        Xlsx = 1,
        Xls = 2,
        Csv = 3,
        Tsv = 4,
        FixedFormat = 5,
    }

    /// <summary>
    /// The two Wi-Fi blocks share a seven-field layout, so a field in block 2 is its block 1 number
    /// plus 7, for example WifiSSID_1 8 and WifiSSID_2 15. Eight sensor whitelist slots 33 to 40
    /// are followed by their enable flag at 41, and eight outgoing URL slots 47 to 54 by theirs at
    /// 55.
    /// </summary>
    public enum EGatewayConfigItems
    {
        Unused = 0,
        ServerURL_1 = 1,
        ServerURL_1Port = 2,
        ServerURL_2 = 3,
        ServerURL_2Port = 4,
        ServerURL_3 = 5,
        ServerURL_3Port = 6,
        WifiAuth_1 = 7,
        WifiSSID_1 = 8,
        WifiPassword_1 = 9,
        WifiDHCPEnable_1 = 10,
        WifiStaticIP_1 = 11,
        WifiIPMask_1 = 12,
        WifiGateway_1 = 13,
        WifiAuth_2 = 14,
        WifiSSID_2 = 15,
        WifiPassword_2 = 16,
        WifiDHCPEnable_2 = 17,
        WifiStaticIP_2 = 18,
        WifiIPMask_2 = 19,
        WifiGateway_2 = 20,
        WifiMAC = 21,
        BLEMAC = 22,
        FlagWifiDisconnect = 23,
        AlarmToggleRate = 24,
        DataUploadInterval = 25,
        WifiRedetectRate = 26,
        NetworkReconnectRate = 27,
        FlagDataLoggerService = 28,
        MinimumDataLogAge = 29,
        MaximumTripDuration = 30,
        IgnoreListExpnAge = 31,
        GPSMode = 32,
        SensorWhitelist_1 = 33,
        SensorWhitelist_2 = 34,
        SensorWhitelist_3 = 35,
        SensorWhitelist_4 = 36,
        SensorWhitelist_5 = 37,
        SensorWhitelist_6 = 38,
        SensorWhitelist_7 = 39,
        SensorWhitelist_8 = 40,
        SensorWhitelistEnable = 41,
        GPSUpdateInterval = 42,
        AccessPointName = 43,
        APNUserName = 44,
        APNPassword = 45,
        ConfigurationID = 46,
        OutgoingURLWhitelist_1 = 47,
        OutgoingURLWhitelist_2 = 48,
        OutgoingURLWhitelist_3 = 49,
        OutgoingURLWhitelist_4 = 50,
        OutgoingURLWhitelist_5 = 51,
        OutgoingURLWhitelist_6 = 52,
        OutgoingURLWhitelist_7 = 53,
        OutgoingURLWhitelist_8 = 54,
        OutgoingURLWhitelistEnable = 55,
        DNSAddress_1 = 56,
        DNSAddress_2 = 57,
        GPSStopInterval = 58,
        /// <summary>
        /// Numbers skip 59 to 62 before this member and 67 to 79 before EnableLookback, so casting
        /// those values gives unnamed members.
        /// </summary>
        OperationalMode = 63,
        ServiceRegularSensorDownloads = 64,
        CollectAdvertisements = 65,
        CellularContinuous = 66,
        EnableLookback = 80,
    }

    /// <summary>
    /// Ignored is 0, so a default transaction status reads as Ignored, not New.
    /// </summary>
    public enum EGatewayTransactionStatus
    {
        Ignored = 0,
        New = 1,
        Uploaded = 2,
        Confirmed = 3,
    }

    /// <summary>
    /// Its only member is 1, so the default 0 matches nothing.
    /// </summary>
    public enum EGatewayTransactionsUpdate
    {
        ClearAllPending = 1,
    }

    public enum ENoteType
    {
        Note = 0,
        Warning = 1,
        Alert = 2,
        CertNote = 3,
    }

    /// <summary>
    /// Passed to IExporter.SetReportName; Unknown is 0.
    /// </summary>
    public enum EReportName
    {
        Unknown = 0,
        Units = 1,
        SPoints = 2,
        Locations = 3,
        Actionables = 4,
        Accounts = 5,
    }

    public enum ESmiEndResult
    {
        Ended = 0,
        FailSmiNotFound = 1,
        FailSmiNotStarted = 2,
        FailSmiAlreadyEnded = 3,
        FailUnknownError = 4,
    }

    /// <summary>
    /// NoReportSmiProfilePkeyNotInSmi takes 5, after FailUnknownError, so the no-report cases do
    /// not form one contiguous range.
    /// </summary>
    public enum ESmiReadResult
    {
        SmiRead = 0,
        NoReportFound = 1,
        NoReportSmiNotStarted = 2,
        NoReportSPointPkeyNotInSmi = 3,
        FailUnknownError = 4,
        NoReportSmiProfilePkeyNotInSmi = 5,
    }

    public enum ESmiUpdateResult
    {
        Updated = 0,
        FailSmiNotFound = 1,
        FailUnAcceptableUpdate = 2,
        FailDeviceNotFoundInAccount = 3,
        FailDeviceTypeInvalid = 4,
        FailUnknownError = 5,
    }

    public enum ESmisReadResult
    {
        SmisFound = 0,
        NoMatchingSmis = 1,
        FailInvalidRequest = 2,
        FailUnknownError = 3,
    }

    public enum EUserActivityType
    {
        Request = 1,
        Response = 2,
        Timespent = 3,
    }

    public enum EUserSourceUploadType
    {
        NotSpecified = 0,
        Shipments = 1,
    }

    public enum SmiCreateResult
    {
        Created = 0,
        FailOpenSmiAlreadyExists = 1,
        FailInvalidRequest = 2,
        FailDeviceNotFoundInAccount = 3,
        FailDeviceTypeInvalid = 4,
        FailUnknownError = 5,
    }

    public enum SmiDeleteResult
    {
        Deleted = 0,
        FailSmiNotFound = 1,
        FailUnknownError = 2,
    }

    public enum SmiNoteCreateResult
    {
        Created = 0,
        FailTripNotFound = 1,
        FailUnknownError = 2,
    }

    public enum SmiNoteDeleteResult
    {
        Deleted = 0,
        FailNoteNotFound = 1,
        FailUnknownError = 2,
    }

    public enum SmiNoteUpdateResult
    {
        Updated = 0,
        FailSmiNoteNotFound = 1,
        FailUnAcceptableUpdate = 2,
        FailUnknownError = 3,
    }

    public enum SmiNotesReadResult
    {
        NotesFound = 0,
        NoNotesFound = 1,
        FailUnknownError = 2,
    }

    public enum SmiStartResult
    {
        Started = 0,
        FailSmiNotFound = 1,
        FailAlreadyStarted = 2,
        FailUnknownError = 3,
    }
}
