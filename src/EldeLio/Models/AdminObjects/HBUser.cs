/*
 * Defines the user account model with its roles, group memberships and group permissions, plus
 * request and response shapes for creating, updating and caching users. HBUser answers access
 * questions in layers: super-user status from HBUserRoles, role flags mapped to fixed
 * EPermissionEntity lists, and per-group rows in UserGroupPermissions matched by PermissionID.
 * HBUserCache holds per-user display settings and travels as one JSON string through Newtonsoft.
 * String properties run every assignment, including those made in constructors, through
 * StrUtils.Left with a fixed length.
 */
using System;
using System.Collections.Generic;
using EldeLio.Fsm;
using EldeLio.Models.FsmObjects;
using EldeLio.Utils;
using Newtonsoft;
using Newtonsoft.Json;

namespace EldeLio.Models.AdminObjects
{
    /// <summary>
    /// UserUserGroups and UserGroupPermissions start null, and the permission methods treat null as
    /// having no group entries.
    /// </summary>
    public class HBUser
    {
        public long PKey { get; set; }

        private string _emailAddress;
        private string _password;

        private string _firstName;
        private string _middleInitial;
        private string _lastName;

        /// <summary>
        /// Creates empty roles and cache objects so the role checks and cache users have an object
        /// to read, and starts the user active, unlocked and with a non-expiring password.
        /// </summary>
        public HBUser()
        {
            UserRoles = new HBUserRoles();
            DeActivated = false;
            PasswordNeverExpires = true;
            PasswordLocked = false;
            Password = null;
            UserCache = new HBUserCache();
        }

        public string EmailAddress
        {
            get => _emailAddress;
            // Each assignment stores StrUtils.Left(value, 50) instead of the raw value. The
            // password and name setters below follow the same pattern with 30, 20, 5 and 20.
            set => _emailAddress = StrUtils.Left(value, 50);
        }

        public string Password
        {
            get => _password;
            set => _password = StrUtils.Left(value, 30);
        }

        public long ContainerPKey { get; set; }

        public string FirstName
        {
            get => _firstName;
            set => _firstName = StrUtils.Left(value, 20);
        }

        public string MiddleInitial
        {
            get => _middleInitial;
            set => _middleInitial = StrUtils.Left(value, 5);
        }

        public string LastName
        {
            get => _lastName;
            set => _lastName = StrUtils.Left(value, 20);
        }

        public byte Language { get; set; }

        public bool PasswordNeverExpires { get; set; }
        public DateTime? PasswordExpiryDate { get; set; }

        public bool PasswordLocked { get; set; }

        public HBUserRoles UserRoles { get; set; }

        public bool DeActivated { get; set; }
        public HBUserCache UserCache { get; set; }

        public List<FsmAdminUserUserGroup> UserUserGroups { get; set; }

        public List<UserManagedAccess> UserManagedAccess { get; set; }

        public List<FsmUserGroupPermission> UserGroupPermissions { get; set; }

        /// <summary>
        /// A user without a roles object counts as not a super user.
        /// </summary>
        public bool IsSuperUser()
        {
            if (UserRoles == null)
                return false;
            return UserRoles.RoleSuperUser;
        }

        /// <summary>
        /// Grants only add, so one matching role list or group row is enough. The role lists are
        /// rebuilt on each call.
        /// </summary>
        public bool HasPermission(EPermissionEntity permissionEntity)
        {
            bool bHasPermission = false;

            List<EPermissionEntity> settingsActionsPermission = new List<EPermissionEntity>()
                { EPermissionEntity.AdminNav, EPermissionEntity.AdminAccountSettings, EPermissionEntity.SystemEditingEnabled };
            List<EPermissionEntity> sensorsActionsPermission = new List<EPermissionEntity>()
                { EPermissionEntity.AdminNav, EPermissionEntity.AdminManageUnits, EPermissionEntity.AdminManageSensors, EPermissionEntity.AdminManageAccessPoints, EPermissionEntity.AdminManageAccountSPProfiles, EPermissionEntity.SystemEditingEnabled };
            List<EPermissionEntity> usersActionsPermission = new List<EPermissionEntity>()
                { EPermissionEntity.AdminManageUsers, EPermissionEntity.AdminManageNotifications };
            List<EPermissionEntity> reportsActionsPermission = new List<EPermissionEntity>()
                { EPermissionEntity.ReportNav, EPermissionEntity.ReportQualityChecks, EPermissionEntity.ReportQualityChecksBarChart, EPermissionEntity.ReportWeeklyAudit, EPermissionEntity.ReportSensorPoints, EPermissionEntity.ReportTempHistory, EPermissionEntity.ReportCorrectiveActions, EPermissionEntity.ReportViewAlerts, EPermissionEntity.ReportSampleTempHistory, EPermissionEntity.ReportTempGraphs, EPermissionEntity.ReportAccessPoints, EPermissionEntity.ReportAssetsLocation, EPermissionEntity.ReportViewMap, EPermissionEntity.ReportSampleTemperatureDailySummary, EPermissionEntity.ReportHACCPDailyDetailLog, EPermissionEntity.ReportHACCPUnitDetailLog };
            List<EPermissionEntity> sensorNavPermission = new List<EPermissionEntity>()
                { EPermissionEntity.SensorNav };

            // Super users, and holders of a group row with PermissionID 1002, get every entity
            // except ReportExclusiveShipmentsReceiver. That entity is reachable only in the else
            // branch, through a group row carrying its ID.
            if (this.UserRoles.RoleSuperUser || (this.UserGroupPermissions != null && this.UserGroupPermissions.Exists(o => o.PermissionID == 1002)))
            {
                if (permissionEntity == EPermissionEntity.ReportExclusiveShipmentsReceiver)
                    bHasPermission = false;
                else
                    bHasPermission = true;
            }
            else
            {
                // List.Find returns the matching value, or the enum default 0 when nothing
                // matches, so a nonzero result means the entity is in that role's list. For
                // example, RoleAdminAccount with AdminAccountSettings grants access, while
                // RoleAdminAccount with ReportNav finds nothing and leaves the flag unchanged.
                if (this.UserRoles.RoleAdminAccount &&
                    settingsActionsPermission.Find(o => o == permissionEntity) != 0)
                    bHasPermission = true;

                if (this.UserRoles.RoleAdminSensors &&
                    sensorsActionsPermission.Find(o => o == permissionEntity) != 0)
                    bHasPermission = true;

                if (this.UserRoles.RoleAdminUsers &&
                    usersActionsPermission.Find(o => o == permissionEntity) != 0)
                    bHasPermission = true;

                if (this.UserRoles.RoleViewReports &&
                    reportsActionsPermission.Find(o => o == permissionEntity) != 0)
                    bHasPermission = true;

                if (this.UserRoles.RoleViewSensors &&
                    sensorNavPermission.Find(o => o == permissionEntity) != 0)
                    bHasPermission = true;

                // A group row grants the entity directly when its PermissionID equals the entity's
                // integer value, whatever the role flags.
                if (this.UserGroupPermissions != null &&
                    this.UserGroupPermissions.Find(o => o.PermissionID == (int)permissionEntity) != null)
                    bHasPermission = true;
            }
            return bHasPermission;
        }

        /// <summary>
        /// Checks group rows only, not role lists. Super users get true; a null
        /// UserGroupPermissions gives false.
        /// </summary>
        public bool HasGroupPermission(EPermissionEntity permission)
        {
            if (IsSuperUser())
                return true;

            bool bHasPermission = false;

            if (this.UserGroupPermissions?.Find(o => o.PermissionID == (int)permission) != null)
                bHasPermission = true;

            return bHasPermission;
        }

        /// <summary>
        /// A restriction holds only when every group in UserUserGroups has a row for it, and one
        /// group without the row lifts it. A null or empty UserUserGroups keeps the default true.
        /// For example, with groups 5 and 8 and only group 5 holding the row, the result is false.
        /// </summary>
        public bool HasGroupRestriction(EPermissionEntity restriction)
        {
            if (IsSuperUser())
                return false;

            bool bRestricted = true;

            if (this.UserUserGroups != null)
            {
                foreach (var userGroup in this.UserUserGroups)
                {
                    // The row must match both this group's key and the restriction ID. When
                    // UserGroupPermissions is null this yields null, which ends the loop
                    // unrestricted.
                    FsmUserGroupPermission userGroupRestriction = this.UserGroupPermissions?.Find(o => o.UserGroupPKey == userGroup.UserGroupPKey && o.PermissionID == (int)restriction);
                    if (userGroupRestriction == null)
                    {
                        bRestricted = false;
                        break;
                    }
                }
            }

            return bRestricted;
        }
    }

    public class HBUserCache
    {
        public enum EUserTempUnits
        {
            Undefined = 0,
            Celsius = 1,
            Fahrenheit = 2
        }

        public EUserTempUnits TempUnits { get; set; }
        /// <summary>
        /// SMITimeZonePkey is a public field rather than a property, and JsonConvert serializes
        /// public fields by default, so it still round-trips.
        /// </summary>
        public int SMITimeZonePkey;
        public string SMIOrigin { get; set; }

        /// <summary>
        /// JsonConvert builds the object through this constructor, so members missing from the JSON
        /// keep these defaults.
        /// </summary>
        public HBUserCache()
        {
            TempUnits = EUserTempUnits.Undefined;
            SMITimeZonePkey = -1;
        }

        /// <summary>
        /// Null or empty JSON returns a default cache. Malformed JSON is caught, its message is
        /// written to the console, and the default cache is returned instead of an exception.
        /// </summary>
        public static HBUserCache DeserializeUserCache(string json)
        {
            var userCache = new HBUserCache();
            if (!string.IsNullOrEmpty(json))
            {
                try
                {
                    userCache = JsonConvert.DeserializeObject<HBUserCache>(json);
                }
                catch(Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }
            }
            return userCache;
        }

        /// <summary>
        /// A null cache becomes null here, and DeserializeUserCache later turns that back into a
        /// default cache.
        /// </summary>
        public static string SerializeUserCache(HBUserCache userCache)
        {
            if (userCache == null)
                return null;
            return JsonConvert.SerializeObject(userCache);
        }
    }

    public class HBUserCacheUpdateRequest
    {
        public long UserPkey { get; set; }
        public HBUserCache UserCache { get; set; }

        public HBUserCacheUpdateRequest()
        {
            UserCache = new HBUserCache();
        }
    }

    public class HBUserCacheUpdateResponse
    {
        public UpdateObjectResult Result { get; set; }
        public string DisplayMessage { get; set; }
        public HBUserCache UserCache { get; set; }        
    }

    public class HBUserCreateRequest
    {
        public HBUser User { get; set; }
    }

    public class HBUserCreateResponse
    {
        public CreateObjectResult Result { get; set; }
        public HBUser User { get; set; }
        public string DisplayMessage { get; set; }
    }

    /// <summary>
    /// Every flag starts false. Most helper checks let RoleSuperUser, or a broader admin flag,
    /// stand in for the specific one.
    /// </summary>
    public class HBUserRoles
    {
        /// <summary>
        /// These IDs pair with the Role* properties: 0 to 15, with RoleAPIAccess set apart at 100.
        /// </summary>
        public enum RoleIDs
        {
            SuperUser = 0,
            AdminSensors = 1,
            AdminUsers = 2,
            ViewSensors = 3,
            ViewReports = 4,
            ViewBattery = 5,
            AdminAccount = 6,
            ConfigWasp = 7,
            ConfigSensor = 8,
            AcknowledgeAlerts = 9,
            ChangeSPProfiles = 10,
            TripsShipper = 11,
            TripsReceiver = 12,
            TripsAdmin = 13,
            TripsPureShipper = 14,
            PureAssetsInYard = 15,

            RoleAPIAccess = 100
        }

        public bool RoleSuperUser { get; set; }
        public bool RoleAdminSensors { get; set; }
        public bool RoleAdminUsers { get; set; }

        public bool RoleViewSensors { get; set; }
        public bool RoleViewReports { get; set; }
        public bool RoleViewBattery { get; set; }
        public bool RoleAdminAccount { get; set; }
        public bool RoleConfigWasp { get; set; }
        public bool RoleConfigSensor { get; set; }
        public bool RoleAckAlerts { get; set; }
        public bool RoleChangeSpProfiles { get; set; }
        public bool RoleTripsShipper { get; set; }
        public bool RoleTripsReceiver { get; set; }
        public bool RoleTripsAdmin { get; set; }
        public bool RoleTripsPureShipper { get; set; }
        public bool RolePureAssetsInYard { get; set; }

        public bool RoleAPIAccess { get; set; }

        public HBUserRoles()
        {
            #region Initialize

            RoleSuperUser = false;
            RoleAdminSensors = false;
            RoleAdminUsers = false;

            RoleViewSensors = false;
            RoleViewReports = false;
            RoleViewBattery = false;
            RoleAdminAccount = false;
            RoleConfigWasp = false;
            RoleConfigSensor = false;
            RoleAckAlerts = false;
            RoleChangeSpProfiles = false;
            RoleTripsShipper = false;
            RoleTripsReceiver = false;
            RoleTripsAdmin = false;
            RoleTripsPureShipper = false;
            RolePureAssetsInYard = false;
            RoleAPIAccess = false;

            #endregion Initialize
        }

        public bool IsSuperUser()
        {
            return RoleSuperUser;
        }

        /// <summary>
        /// Allows super users, sensor admins or RoleConfigSensor holders. CanConfigureWasps and
        /// CanChangeSpProfile use the same three-way pattern with their own flag.
        /// </summary>
        public bool CanConfigureSensors()
        {
            return (RoleSuperUser || RoleAdminSensors || RoleConfigSensor);
        }

        public bool CanConfigureWasps()
        {
            return (RoleSuperUser || RoleAdminSensors || RoleConfigWasp);
        }

        public bool CanChangeSpProfile()
        {
            return (RoleSuperUser || RoleAdminSensors || RoleChangeSpProfiles);
        }

        public bool CanAckAlerts()
        {
            return (RoleSuperUser || RoleAckAlerts);
        }

        /// <summary>
        /// RoleTripsPureShipper is not among these flags, so a user holding only that flag gets
        /// false.
        /// </summary>
        public bool CanAccessTripsMenu()
        {
            return (RoleSuperUser || RoleTripsShipper ||
                    RoleTripsReceiver || RoleTripsAdmin);
        }

        /// <summary>
        /// RoleTripsAdmin counts as both shipper and receiver.
        /// </summary>
        public bool IsTripsShipper()
        {
            return RoleSuperUser || RoleTripsShipper ||
                   RoleTripsAdmin;
        }

        public bool IsTripsReceiver()
        {
            return RoleSuperUser || RoleTripsReceiver ||
                    RoleTripsAdmin;
        }

        public bool IsTripsAdmin()
        {
            return (RoleSuperUser || RoleTripsAdmin);
        }

        /// <summary>
        /// Reads only its own flag, so RoleSuperUser does not imply it. IsPureAssetsInYard behaves
        /// the same way.
        /// </summary>
        public bool IsPureShipper()
        {
            return RoleTripsPureShipper;
        }

        public bool IsPureAssetsInYard()
        {
            return RolePureAssetsInYard;
        }
    }

    public class HBUserUpdateRequest
    {
        public HBUser User { get; set; }
        public UserUpdateRequestType RequestType { get; set; }
        /// <summary>
        /// Values follow declaration order: detailsandroles 0, username 1, Account 2.
        /// </summary>
        public enum UserUpdateRequestType
        {
            detailsandroles,
            username,
            Account
        }
    }

    public class HBUserUpdateResponse
    {
        public UpdateObjectResult Result { get; set; }
        public string DisplayMessage { get; set; }
        public HBUser User { get; set; }
    }

    public class HBUserWithStatusRequestData
    {
        public HBUserWithStatusRequestData()
        {
            AllBNUsers = false;
        }

        public bool AllBNUsers { get; set; }
        public long AccountContainer { get; set; }
    }

    public class HBUserWithStatusResponseData
    {
        public HBUser User { get; set; }

        public string CDescription { get; set; }

        public DateTime SLastAccessDate { get; set; }

        public HBUserWithStatusResponseData()
        {
            User = new HBUser();
            // Sits one day above DateTime.MinValue, so shifting it back by up to 24 hours stays
            // within DateTime's range.
            SLastAccessDate = DateTime.MinValue.AddDays(1);
        }
    }
}
