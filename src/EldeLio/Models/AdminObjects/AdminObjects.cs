/*
 * Holds the data objects that move admin information for devices, gateway points, containers,
 * images, sessions and time zones between callers. Most classes carry only properties.
 * Constructors set defaults so that chosen lists and nested objects are non-null. Many string
 * setters store the result of StrUtils.Left with a fixed limit rather than the raw value, and
 * constructors assign through those setters. Only a few classes have logic: EntityFlatTreeData
 * finds and counts containers, HBContainerAccountProperties tests feature and extension flags, and
 * HBImage lists the image type codes.
 */
using System;
using System.Collections.Generic;
using EldeLio.Models.RptObjects;
using EldeLio.Models.TrObjects;
using EldeLio.Models.IntObjects;
using EldeLio.Fsm;
using EldeLio.Utils;

namespace EldeLio.Models.AdminObjects
{


    /// <summary>
    /// Pairs the outcome of a device create with the device. The constructor leaves both Result and
    /// Dev at their defaults, so the caller fills them in.
    /// </summary>
    public class DeviceCreateResponseData
    {
        public CreateObjectResult Result { get; set; }
        public Device Dev { get; set; }

        public DeviceCreateResponseData()
            : base()
        {
        }
    }

    /// <summary>
    /// Carries a time zone identifier string and an operating-hours array. The constructor does not
    /// initialise either, so both stay null until assigned.
    /// </summary>
    public class DeviceOpHoursAlertData
    {
        public string TzoneID { get; set; }
        public OperatingHours[] OpHours { get; set; }

        public DeviceOpHoursAlertData()
            : base()
        {
        }
    }

    /// <summary>
    /// DeviceType is stored as a short, while the DevType enum below is a separate type, so
    /// comparing the two needs a cast. AccountContainer is nullable, and IsActive defaults to
    /// false.
    /// </summary>
    public class Device
    {
        public long DeviceID { get; set; }
        public DateTime CreationDate { get; set; }
        public short DeviceType { get; set; }
        public long? AccountContainer { get; set; }
        public bool IsActive { get; set; }

        /// <summary>
        /// Each value is explicit, so the numbers hold even if members are reordered.
        /// DeviceConfigLog.DeviceType uses this enum directly, while Device.DeviceType stores the
        /// same codes as a short; for example, TempProbe maps to 5.
        /// </summary>
        public enum DevType
        {
            Unknown=0,
            HBTemp=1,
            WaSP=2,
            HBShip=3,
            HBRepeater=4,
            TempProbe=5
        }

        public Device()
        {}
    }

    public class DeviceConfigLog
    {
        public int Pkey { get; set; }
        public long DeviceID { get; set; }
        public Device.DevType DeviceType { get; set; }
        public DateTime ConfigDate { get; set; }

        /// <summary>
        /// The backing member is a private auto-property rather than a field. The ConfigData setter
        /// stores StrUtils.Left(value, 512), so what is read back comes from that helper, not from
        /// the raw assignment.
        /// </summary>
        private string _configData { get; set; }
        public string ConfigData {
            get { return _configData; }
            set { _configData = EldeLio.Utils.StrUtils.Left(value, 512); }
        }
        public long MasterDeviceID { get; set; }
        public long UserContainerID { get; set; }
        public long UserID { get; set; }

        /// <summary>
        /// Same pattern as ConfigData, with a limit of 20 for the first name; UserLastName below
        /// uses 20 as well.
        /// </summary>
        private string _userFirstName { get; set; }
        public string UserFirstName
        {
            get { return _userFirstName; }
            set { _userFirstName = EldeLio.Utils.StrUtils.Left(value, 20); }
        }

        private string _userLastName { get; set; }
        public string UserLastName
        {
            get { return _userLastName; }
            set { _userLastName = EldeLio.Utils.StrUtils.Left(value, 20); }
        }

        /// <summary>
        /// Assigns every public member. ConfigDate takes DateTime.UtcNow at construction, so a log
        /// built early and saved later keeps that earlier time unless overwritten. The string.Empty
        /// assignments also go through the limiting setters.
        /// </summary>
        public DeviceConfigLog()
        {
            this.Pkey = 0;
            this.DeviceID = 0;
            this.DeviceType = Device.DevType.Unknown;
            this.ConfigDate = DateTime.UtcNow;
            this.ConfigData = string.Empty;
            this.MasterDeviceID = 0;
            this.UserContainerID = 0;
            this.UserID = 0;
            this.UserFirstName = string.Empty;
            this.UserLastName = string.Empty;
        }
    }

    public class DeviceConfigLogCreateRequestData
    {
        public DeviceConfigLog DeviceConfigLog { get; set; }

        /// <summary>
        /// Creates a default DeviceConfigLog, so callers can set its members directly without a
        /// null check. Its ConfigDate is the time this request was built.
        /// </summary>
        public DeviceConfigLogCreateRequestData()
        {
            this.DeviceConfigLog = new DeviceConfigLog();
        }
    }

    public class DeviceConfigLogCreateResponseData
    {
        public CreateObjectResult Result { get; set; }

        public DeviceConfigLogCreateResponseData()
            : base()
        { }
    }

    /// <summary>
    /// Every filter is left at its type default: DeviceID 0, both dates null and MostRecentOnly
    /// false.
    /// </summary>
    public class DeviceConfigLogReadRequestData
    {
        public long DeviceID { get; set; }
        public DateTime? FromDate { get; set; }
        public DateTime? ToDate { get; set; }
        public bool MostRecentOnly { get; set; }

        public DeviceConfigLogReadRequestData()
        { }
    }

    public class DeviceConfigLogReadResponseData
    {
        /// <summary>
        /// Because DeviceConfigLogFound is 0, a new response whose Result is never assigned reads
        /// as found, even when the list is empty.
        /// </summary>
        public enum DeviceConfigLogReadResult
        {
            DeviceConfigLogFound = 0,
            DeviceConfigLogNotFound = 1,
            FailUnknownError = 2
        }

        public DeviceConfigLogReadResult Result { get; set; }
        public List<DeviceConfigLog> DeviceConfigLogs { get; set; }

        /// <summary>
        /// Starts the list empty, so callers can add or iterate without a null check.
        /// </summary>
        public DeviceConfigLogReadResponseData()
            : base()
        {
            this.DeviceConfigLogs = new List<DeviceConfigLog>();
        }
    }
    
    public class DeviceUpdateResponseData
    {
        public UpdateObjectResult Result { get; set; }
        public Device Dev { get; set; }

        public DeviceUpdateResponseData()
            : base()
        {
        }
    }

    /// <summary>
    /// All three members default to 0 or false, since the constructor sets nothing.
    /// </summary>
    public class EntityAllRequestData
    {
        public long ContainerPkey { get; set; }
        public bool ExcludeOrgTypeContainers { get; set; }
        public bool OnlyDestinationInfo { get; set; }

        public EntityAllRequestData() { }
    }

    public class EntityAllResponseData
    {
        public List<SMIDestinationInfo> SMIDestinationsInfo { get; set; }
        public List<HBContainer> EntityContainers { get; set; }

        /// <summary>
        /// Both lists start empty and non-null, whichever of the two a caller fills.
        /// </summary>
        public EntityAllResponseData()
        {
            this.SMIDestinationsInfo = new List<SMIDestinationInfo>();
            this.EntityContainers = new List<HBContainer>();
        }
    }

    public class EntityContainersRequestData
    {
        public string NameStartsWith { get; set; }
        public int MaxNumberReturned { get; set; }
        public bool IncludeChildAccounts { get; set; }
        public bool IncludeTopContainerDetails { get; set; }

        /// <summary>
        /// IncludeChildAccounts is the only flag that defaults to true. MaxNumberReturned starts at
        /// 0 and NameStartsWith at an empty string.
        /// </summary>
        public EntityContainersRequestData()
        {
            this.NameStartsWith = string.Empty;
            this.MaxNumberReturned = 0;
            this.IncludeChildAccounts = true;
            this.IncludeTopContainerDetails = false;
        }
    }
    
    public class EntityContainersResponseData
    {
        public List<HBContainer> EntityContainerList { get; set; }

        public List<HBContainerAndTopDetails> EntityContainerAndTopDetails { get; set; }

        /// <summary>
        /// The plain list starts empty, but EntityContainerAndTopDetails is explicitly null, so
        /// readers must null-check it before use.
        /// </summary>
        public EntityContainersResponseData()
        {
            this.EntityContainerList = new List<HBContainer>();
            this.EntityContainerAndTopDetails = null;
        }
    }

    /// <summary>
    /// ProfileSet is a byte chosen alongside the new container. Both members stay unset after
    /// construction.
    /// </summary>
    public class EntityCreateRequestData
    {
        public HBContainer EntityContainer { get; set; }
        public byte ProfileSet { get; set; }
    
        public EntityCreateRequestData() { }
    }
    
    /// <summary>
    /// Reports each part of an entity create separately: container, profile, administrative, org
    /// and account properties, plus an account key in accPkey.
    /// </summary>
    public class EntityCreateResponseData
    {
        public CreateObjectResult HBContainerResult { get; set; }
        public CreateObjectResult ProfileResult { get; set; }
        public AdministrativePropsCreateUpdateResponseData AdministrativePropertiesResult { get; set; }
        public CreateUpdateObjectResult OrgPropertiesResult { get; set; }
        public CreateUpdateObjectResult AccountPropertiesResult { get; set; }
        public long accPkey { get; set; }

        public EntityCreateResponseData() { }
    }

    public class EntityDetailsResponseData
    {
        public long EntityID { get; set; }
        public string EntityName { get; set; }
        public OperatingHours[] OpHours { get; set; }
        public TimeZoneOffsetResponseData TzOffset { get; set; }
        public bool IsCelsius { get; set; }
        public byte DashboardRefreshMins { get; set; }
        public byte LanguageDefault { get; set; }
        public byte UnitofMeasureDefault { get; set; }
        public HBContainerAccountProperties.HBAccountSpecialty AccountSpecialty { get; set; }
        public bool HasUnitContainers { get; set; }
        public AccountStatus AccountStatus { get; set; }

        /// <summary>
        /// AccountSpecialty starts at unknown and HasUnitContainers at true. OpHours is a
        /// seven-element array whose entries hold OperatingHours defaults until filled.
        /// </summary>
        public EntityDetailsResponseData()
        {
            this.AccountSpecialty = HBContainerAccountProperties.HBAccountSpecialty.unknown;
            this.HasUnitContainers = true;
            this.OpHours = new OperatingHours[7];
        }
    }

    /// <summary>
    /// Holds a flat list of containers for one org together with a selected id; the methods below
    /// search and count that list.
    /// </summary>
    public class EntityFlatTreeData
    {
        public long OrgID { get; set; }
        public List<HBContainer> ListHBContainers { get; set; }
        public long SelectedID { get; set; }

        public EntityFlatTreeData()
        {
            this.ListHBContainers = new List<HBContainer>();
        }

        /// <summary>
        /// Scans the list in order and returns the first container whose Pkey equals id, or null if
        /// none matches. With Pkeys 10, 20, 20, asking for 20 returns the element at index 1 and
        /// asking for 30 returns null. Setting ListHBContainers to null makes the foreach throw.
        /// </summary>
        public HBContainer FindContainer(long id)
        {
            HBContainer container = null;
            foreach (HBContainer hc in this.ListHBContainers)
            {
                if (hc.Pkey == id)
                {
                    container = hc;
                    break;
                }
            }
            return container;
        }
        /// <summary>
        /// Counts the containers whose Type byte is 3 by a full scan. For Types 3, 5, 3 the result
        /// is 2, and an empty list gives 0.
        /// </summary>
        public int NumberOfOrgs()
        {
            int orgs = 0;
            foreach (HBContainer hc in this.ListHBContainers)
            {
                if (hc.Type == 3) // 3 =-- organization
                {
                    orgs++;
                }
            }
            return orgs;
        }
    }

    public class EntityFlatTreeRequestData
    {
        public long EntityID { get; set; }
    }

    public class EntityUpdateRequestData
    {
        public HBContainer EntityContainer { get; set; }
    }

    /// <summary>
    /// Mirrors EntityCreateResponseData, but uses an UpdateObjectResult for the container and has
    /// no profile result.
    /// </summary>
    public class EntityUpdateResponseData
    {
        public UpdateObjectResult HBContainerResult { get; set; }
        public AdministrativePropsCreateUpdateResponseData AdministrativePropertiesResult { get; set; }
        public CreateUpdateObjectResult OrgPropertiesResult { get; set; }
        public CreateUpdateObjectResult AccountPropertiesResult { get; set; }
        public long accPkey { get; set; }

        public EntityUpdateResponseData() { }
    }

    /// <summary>
    /// Pairs a message with the identifier of the HTML control it refers to.
    /// </summary>
    public class ErrorResponse
    {
        public string HtmlControlID { get; set; }
        public string Message { get; set; }
    }

    /// <summary>
    /// Pairs the create outcome with the gateway point; both stay unset after construction.
    /// </summary>
    public class GPointCreateResponseData
    {
        public CreateObjectResult Result { get; set; }
        public GPoint GP { get; set; }

        public GPointCreateResponseData()
        { }
    }
    
    /// <summary>
    /// Pairs the delete outcome with the gateway point; both stay unset after construction.
    /// </summary>
    public class GPointDeleteResponseData
    {
        public DeleteObjectResult Result { get; set; }
        public GPoint GP { get; set; }

        public GPointDeleteResponseData()
        { }
    }

    /// <summary>
    /// A gateway point record. Description, DescriptionID, RouterSSID and RouterPWD pass through
    /// StrUtils.Left with limits of 50, 8, 65 and 62.
    /// </summary>
    public class GPoint
    {
        public int Pkey { get; set; }
        public long? DeviceID { get; set; }
        public DateTime? DeviceInstallDate { get; set; }
        public EGatewayType GatewayType { get; set; }
        public bool IsAlertable { get; set; }

        private string _description { get; set; }
        public string Description
        {
            get { return _description; }
            set { _description = EldeLio.Utils.StrUtils.Left(value, 50); }
        }
        private string _descriptionID { get; set; }
        public string DescriptionID
        {
            get { return _descriptionID; }
            set { _descriptionID = EldeLio.Utils.StrUtils.Left(value, 8); }
        }
        public long? ContainerPkey { get; set; }
        public byte? InternetConnectionType { get; set; } // Sync with enumeration InternetConnection
        public bool? IsDHCP { get; set; }
        public int? DownloadRestrictionID { get; set; }
        public bool IsCollectionAllowed { get; set; } // Makes UI 'read only' for this property
        public bool IsDeleted { get; set; }

        /// <summary>
        /// RouterSSID setter stores StrUtils.Left(value, 65). The password property below uses 62.
        /// </summary>
        private string _routerSSID { get; set; }
        public string RouterSSID
        {
            get { return _routerSSID; }
            set { _routerSSID = EldeLio.Utils.StrUtils.Left(value, 65); }
        }

        private string _routerPWD { get; set; }
        public string RouterPWD
        {
            get { return _routerPWD; }
            set { _routerPWD = EldeLio.Utils.StrUtils.Left(value, 62); }
        }

        /// <summary>
        /// Stored as a byte. The RouterSecurity enum below lists the codes 0 to 3, so a cast is
        /// needed to compare against it.
        /// </summary>
        public byte RouterSecurityType { get; set; }

        public enum InternetConnection
        {
            // This enumeration represents the connection speeds and
            // is SYNC'ed with the Object Model HB_GPOINTS table.
            
            Unknown=0,
            WiFi=1,
            LAN=2 
        }

        public enum RouterSecurity
        {
            // This enumeration represents the router security and
            // is SYNC'ed with the Object Model HB_GPOINTS table.

            Unknown = 0,
            WEP = 1,
            WPA = 2,
            WPA2 = 3
        }

        /// <summary>
        /// Defaults a new point to alertable, collectable, not deleted, gateway type Wasp, and no
        /// download restriction. DeviceID and ContainerPkey stay null.
        /// </summary>
        public GPoint()
        {
            this.DownloadRestrictionID = null;
            this.IsCollectionAllowed = true;
            this.IsDeleted = false;
            this.IsAlertable = true;
            this.GatewayType = EGatewayType.Wasp;
        }
    }

    /// <summary>
    /// Pairs the update outcome with the gateway point; both stay unset after construction.
    /// </summary>
    public class GPointUpdateResponseData
    {
        public UpdateObjectResult Result { get; set; }
        public GPoint GP { get; set; }

        public GPointUpdateResponseData()
        { }
    }

    /// <summary>
    /// A node in the container hierarchy, linked upward through ParentContainerPkey. Type is a raw
    /// byte, and EntityFlatTreeData.NumberOfOrgs treats 3 as an organization.
    /// </summary>
    public class HBContainer
    {
        public long Pkey { get; set; }

        private string _description { get; set; }
        public string Description
        {
            get { return _description; }
            set { _description = EldeLio.Utils.StrUtils.Left(value, 50); }
        }
        private string _descriptionID { get; set; }
        public string DescriptionID
        {
            get { return _descriptionID; }
            set { _descriptionID = EldeLio.Utils.StrUtils.Left(value, 8); }
        }
        public long? ParentContainerPkey { get; set; }
        public byte Type { get; set; }
        public HBContainerAdministrativeProperties AdministrativeProperties { get; set; }
        public HBContainerOrgProperties OrgProperties { get; set; }
        public HBContainerAccountProperties AccountProperties { get; set; }
        public HBContainerUnitProperties UnitProperties { get; set; }
        public List<InstallImageBase> ListInstallImages { get; set; } // This list is not populated from the database.
        public bool IsDeleted { get; set; }
        public string CustomLink { get; set; }

        /// <summary>
        /// Only AdministrativeProperties is created here. OrgProperties, AccountProperties and
        /// UnitProperties stay null, so code that reads them must check first.
        /// </summary>
        public HBContainer()
        {
            this.IsDeleted = false;
            this.AdministrativeProperties = new AdminObjects.HBContainerAdministrativeProperties();
            this.ListInstallImages = null;
        }

        
    }

    public class HBContainerAccountProperties
    {
        /// <summary>
        /// Codes are explicit. unknown is 0, so a new EntityDetailsResponseData and any unset
        /// specialty both read as unknown.
        /// </summary>
        public enum HBAccountSpecialty
        {
            unknown = 0, // HBTemp Standard Offering
            hbtemp = 1, // HBTemp
            hbship = 2, // HBShip
            obmetro = 3,
            fsm = 4 // Field Service Management
        }

        /// <summary>
        /// Features starts at Standard. Extensions is not set, so it holds the enum value 0.
        /// </summary>
        public HBContainerAccountProperties()
        {
            this.Features = EAccountFeatures.Standard;
            this.IsNewWebsite = false;
        }

        public bool HasUnitContainers { get; set; }
        public HBAccountSpecialty AccountSpecialty { get; set; }
        public EAccountFeatures Features { get; set; }
        public EAccountExtensions Extensions { get; set; }
        public int AdminOrgMasterPkey { get; set; }
        public TimeSpan? LocalDayStartTime { get; set; }
        public byte WeekStartDay { get; set; }
        public bool EnforcedSPointControlList { get; set; }

        /// <summary>
        /// Casts both the stored flags and the argument to uint and hands them to
        /// NumUtils.IsBitValueSet. The answer for a mask with several bits therefore follows that
        /// helper's rule.
        /// </summary>
        public bool HasFeature(EAccountFeatures features)
        {
            return NumUtils.IsBitValueSet((uint)this.Features, (uint)features);
        }

        /// <summary>
        /// Same approach as HasFeature, applied to Extensions, which is the zero value unless
        /// assigned.
        /// </summary>
        public bool HasExtension(EAccountExtensions extensions)
        {
            return NumUtils.IsBitValueSet((uint)this.Extensions, (uint)extensions);
        }

        /// <summary>
        /// This flag is separate from HBContainerAdministrativeProperties.IsNewWebsite; the
        /// constructors set both to false, but nothing here keeps them in step.
        /// </summary>
        public bool IsNewWebsite { get; set; }
    }

    /// <summary>
    /// Administrative settings attached to every HBContainer. BusinessName and EmailAddress are
    /// limited to 50 through StrUtils.Left, and PhoneNumber and both contact names to 20.
    /// </summary>
    public class HBContainerAdministrativeProperties
    {
        private string _businessName { get; set; }
        public string BusinessName
        {
            get { return _businessName; }
            set { _businessName = EldeLio.Utils.StrUtils.Left(value, 50); }
        }
        public int TimeZonePkey { get; set; }
        public bool NotificationsEnabled { get; set; }
        public long AddressPkey { get; set; }
        public bool IsCelsius { get; set; }
        public byte UnitofMeasureDefault { get; set; } // 0-Kilometers, 1-Miles 
        public byte LanguageDefault { get; set; }
        public byte DashboardRefreshMins { get; set; }
        private string _emailAddress { get; set; }
        public string EmailAddress
        {
            get { return _emailAddress; }
            set { _emailAddress = EldeLio.Utils.StrUtils.Left(value, 50); }
        }
        private string _phoneNumber { get; set; }
        public string PhoneNumber
        {
            get { return _phoneNumber; }
            set { _phoneNumber = EldeLio.Utils.StrUtils.Left(value, 20); }
        }
        public bool AlertsReqConfirm { get; set; }
        public bool NotifyOnConfirmation { get; set; }
        public bool NotifyOnAlertClear { get; set; }
        public short AlertsNonReportingTime { get; set; }
        private string _contactFirstName { get; set; }
        public string ContactFirstName
        {
            get { return _contactFirstName; }
            set { _contactFirstName = EldeLio.Utils.StrUtils.Left(value, 20); }
        }
        private string _contactLastName { get; set; }
        public string ContactLastName
        {
            get { return _contactLastName; }
            set { _contactLastName = EldeLio.Utils.StrUtils.Left(value, 20); }
        }
        public Address Address { get; set; }
        public OperatingHours[] OpHours { get; set; }
        public short MaxAckExpiryHours { get; set; }
        /// <summary>
        /// AccountStatus is a raw byte here, while EntityDetailsResponseData carries an
        /// AccountStatus type, so moving between them needs a conversion.
        /// </summary>
        public byte AccountStatus { get; set; }
        public bool AccessStatus { get; set; }
        public EAccountVertical AccountVertical { get; set; }
        public string AccountNote { get; set; }
        public bool IsSmoothable { get; set; }
        public bool IsNewWebsite { get; set; }

        /// <summary>
        /// Sets defaults for a new container: time zone key 15, notifications on, Celsius,
        /// kilometers, a 60-minute non-reporting time and 72 hours for MaxAckExpiryHours. It also
        /// creates a new Address. OpHours is left null, unlike the seven-slot array in
        /// EntityDetailsResponseData.
        /// </summary>
        public HBContainerAdministrativeProperties()
        {
            this.TimeZonePkey = 15; // PST
            this.NotifyOnConfirmation = true;
            this.NotificationsEnabled = true;
            this.Address = new Address();
            this.IsCelsius = true;
            this.UnitofMeasureDefault = 0; // kilometers
            this.AlertsNonReportingTime = 60; // minutes
            this.MaxAckExpiryHours = 72; 
            this.IsSmoothable = false;
            this.AccessStatus = true;
            this.AccountVertical = EAccountVertical.Unknown;
            this.IsNewWebsite = false;
        }
    }

    /// <summary>
    /// Wraps a container with the key and business name of its top container.
    /// EntityContainersResponseData fills a list of these only when that list is created.
    /// </summary>
    public class HBContainerAndTopDetails
    {
        public HBContainer Container { get; set; }
        public long TopPkey { get; set; }
        public string TopBusinessName { get; set; }
    }

    public class HBContainerOrgProperties
    {
        public HBContainerOrgProperties()
        {}
    }

    /// <summary>
    /// Unit settings for a container. Each odometer and reefer reading has a value, an offset and a
    /// nullable timestamp. The constructor sets nothing, so the doubles start at 0 and the
    /// timestamps at null.
    /// </summary>
    public class HBContainerUnitProperties
    {
        public string Manufacturer {get;set;}
        public string Model {get;set;}
        public long AdminGatewayDeviceID { get; set; }
        public EldeLio.Models.IntObjects.EIntegrationStatus IntegrationStatus { get; set; }
        public ETrUnitType TrUnitType {get;set;}
        public ETrUnitClass TrUnitClass {get;set;}
        public ETrReeferType TrReeferType { get; set; }
        public double UserOdometerOffset {get; set;}
        public double UserOdometer { get; set; }
        public DateTime? UserOdometerTimestamp{get; set;}
        public bool ReeferOnProcessing {get;set;}
        public double UserReeferOnOffset { get; set; }
        public double UserReeferOn {get;set;}
        public DateTime? UserReeferOnTimestamp{get; set;}
        public bool ReeferRunProcessing{get;set;}
        public double UserReeferRunOffset{get;set;}
        public double UserReeferRun{get;set;}
        public DateTime? UserReeferRunTimestamp{get; set;}
        public bool UserReeferInactivityAlertsSuppression { get; set; }

        public HBContainerUnitProperties()
        {}
    }

    /// <summary>
    /// Images are keyed by a type byte and a subtype short. Three byte arrays hold the 32, 48 and
    /// 64 sizes.
    /// </summary>
    public class HBImage
    {
        public enum ImageType
        {
            Profile = 0,
            State = 1,
            Overlay = 2,
            Misc = 3
        }

        public byte ImgType { get; set; }
        public short ImgSubType { get; set; }
        public byte[] Img32bytes { get; set; }
        public byte[] Img48bytes { get; set; }
        public byte[] Img64bytes { get; set; }

        /// <summary>
        /// Walks the ImageType values in the order Enum.GetValues gives them. It converts each
        /// value to its underlying type, turns it into a string and parses that as a byte, which
        /// for the current members yields 0, 1, 2, 3. A member outside 0 to 255 would make
        /// byte.Parse throw.
        /// </summary>
        public static byte[] GetAllImageTypes()
        {
            List<byte> imgTypes = new List<byte>();
            foreach (ImageType imgType in Enum.GetValues(typeof(ImageType)))
            {
                Type underType = Enum.GetUnderlyingType(imgType.GetType());
                byte t = byte.Parse(Convert.ChangeType(imgType, underType).ToString());

                imgTypes.Add(t);
            }
            return imgTypes.ToArray();
        }

        /// <summary>
        /// The numeric values equal the sizes used in the ImgNNbytes property names.
        /// </summary>
        public enum ImgSize
        {
            sz32 = 32,
            sz48 = 48,
            sz64 = 64
        }

        /// <summary>
        /// Subtype codes for State images; the Overlay and Misc enums below cover the other types,
        /// and each numbering starts at 0.
        /// </summary>
        public enum StateImageSubType
        {
            Unknown = 0,
            OK = 1,
            Warning = 2,
            Alert = 3
        }

        public enum OverlayImageSubType
        {
            None = 0,
            Defrost = 1,
            Repeater = 2,
            AlertAck = 3
        }

        public enum EMiscImageSubType
        {
            None = 0,
            TempProbe =1
        }
    }

    public class HBImageCreateRequest
    {
    }

    public class HBImageCreateResponse
    {
    }

    /// <summary>
    /// ImgTypes has the same byte[] shape that HBImage.GetAllImageTypes returns. The three flags
    /// pick which sizes are wanted.
    /// </summary>
    public class HBImageReadRequest
    {
        public byte[] ImgTypes { get; set; }
        public bool sz32 { get; set; }
        public bool sz48 { get; set; }
        public bool sz64 { get; set; }
    }

    /// <summary>
    /// ImgSubType is a byte here, while HBImage.ImgSubType is a short, so values above 255 cannot
    /// be sent through this request.
    /// </summary>
    public class HBImageUpdateRequest
    {
        public byte ImgType { get; set; }
        public byte ImgSubType { get; set; }
        public byte[] ImgBytes32 { get; set; }
        public byte[] ImgBytes48 { get; set; }
        public byte[] ImgBytes64 { get; set; }
        public bool sz32 { get; set; }
        public bool sz48 { get; set; }
        public bool sz64 { get; set; }
    }

    public class HBImageUpdateResponse
    {
        public UpdateObjectResult Result { get; set; }
    }

    /// <summary>
    /// A label owned by an admin org, with a category and a description limited through
    /// StrUtils.Left to 50.
    /// </summary>
    public class HBLabel
    {
        public int PKey { get; set; }
        public int AdminOrgMasterPKey { get; set; }
        public ELabelCategory Category { get; set; }
        private string _description { get; set; }
        public string Description
        {
            get { return _description; }
            set { _description = Utils.StrUtils.Left(value, 50); }
        }
    }

    /// <summary>
    /// SessionStatus is stored as a byte, so it must be cast to compare with HBSessionStatus.
    /// Active is 0, so a new session reads as active.
    /// </summary>
    public class HBSession
    {
        // The session status
        public enum HBSessionStatus
        {
            Active = 0,
            Expired = 1,
            LoggedOut = 2,
            TerminatedbyOtherLogin = 3,
            AccountAdminChanges = 4
        }

        
        public long UserPKey { get; set; }

        /// <summary>
        /// Nullable, so a session object can exist before a token is assigned.
        /// </summary>
        public Guid? SessionToken { get; set; }

        public DateTime SessionStartDate { get; set; }

        public DateTime SessionExpiryDate { get; set; }

        public byte SessionStatus { get; set; }

        public DateTime SessionLastAccessDate { get; set; }

        public bool SessionExpires { get; set; }

        public HBSession()
        {
        }    
    }

    /// <summary>
    /// The constructor sets PKey to 1, so every new instance addresses the same state record unless
    /// changed.
    /// </summary>
    public class HBSystemState
    {
        public byte PKey { get; set; }
        public DateTime HBImagesLastChangeDate { get; set; }

        public HBSystemState()
        {
            this.PKey = 1; 
        }
    }

    /// <summary>
    /// Carries a system state along with a flag that asks for the image change date to be updated.
    /// </summary>
    public class HBSystemStateUpdateRequest
    {
        public bool UpdateHBImageDate { get; set; }
        public HBSystemState SystemState { get; set; }
    }

    /// <summary>
    /// Time zone entry. TzID is limited to 50 through StrUtils.Left, and the display name and both
    /// abbreviations to 100.
    /// </summary>
    public class HBTimeZone
    {
        public int PKey { get; set; }
        private string _tzID { get; set; }
        public string TzID
        {
            get { return _tzID; }
            set { _tzID = EldeLio.Utils.StrUtils.Left(value, 50); }
        }
        private string _tzDisplayName { get; set; }
        public string TzDisplayName
        {
            get { return _tzDisplayName; }
            set { _tzDisplayName = EldeLio.Utils.StrUtils.Left(value, 100); }
        }
        private string _tzStdAbbrev { get; set; }
        public string TzStdAbbrev
        {
            get { return _tzStdAbbrev; }
            set { _tzStdAbbrev = EldeLio.Utils.StrUtils.Left(value, 100); }
        }
        private string _tzDayAbbrev { get; set; }
        public string TzDayAbbrev
        {
            get { return _tzDayAbbrev; }
            set { _tzDayAbbrev = EldeLio.Utils.StrUtils.Left(value, 100); }
        }
        public bool IsDisplayed { get; set; }
    }
}
