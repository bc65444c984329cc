/*
 * Builds absolute portal endpoint URLs by joining one process-wide host, a fixed "/bni/" segment
 * and a route picked per PortalUrls value. The host lives in a single static field that every
 * caller shares. It starts as DefaultHost and changes only through SetHost, so a SetHost call
 * affects every GetUrl call that follows. GetUrl reads the host each time and caches nothing, so
 * URLs built before a host change keep the old host.
 */
using System;
using EldeLio.Utils;

namespace EldeLio.Utils
{
    public static class PortalUrlBuilder 
    {
        /// <summary>
        /// These are public, non-readonly fields. m_host copies DefaultHost once, when the class is
        /// initialised, so reassigning DefaultHost later does not change the current host.
        /// </summary>
        public static string DefaultHost = "https://primary.example";
        public static string BetaHost = "http://staging.example";
        /// <summary>
        /// Holds the current host with no trailing slash. GetUrl relies on this to avoid a double
        /// slash before "/bni/".
        /// </summary>
        private static string m_host = DefaultHost;

        public static string GetHost() {
            return m_host;
        }
        
        public static void SetHost(string host) {
            m_host = host.TrimEnd('/');
        }

        public static string GetUrl(PortalUrls pu) {
            // The empty default keeps the concatenation valid when no case matches.
            var route = string.Empty;
            switch (pu) {
                case PortalUrls.AccountDevicesRead: route = "AccountDevices/Read/"; break;
                case PortalUrls.AccountTree: route = "AccountTree/Read/"; break;
                case PortalUrls.AccountSPointProfiles: route = "SPointProfiles/Read/"; break;
                case PortalUrls.AlertsReportRead: route = "AlertsReport/Read/"; break;
                case PortalUrls.AlertUpdate: route = "Alert/Update/"; break;
                case PortalUrls.CannedNotesRead: route = "CannedNotes/Read/"; break;
                    
                case PortalUrls.DataRangesRead: route = "DataRanges/Read/"; break;
                case PortalUrls.DeviceConfigLogCreate: route = "DeviceConfig/Create/"; break;
                    
                case PortalUrls.ContainerRead: route = "Containers/Read/"; break;
                    
                case PortalUrls.EntityContainers: route = "EntityContainers/Read/"; break;
                case PortalUrls.EntityDetails: route = "EntityDetails/Read/"; break;
                case PortalUrls.EntityFlatTreeRead: route = "EntityFlatTree/Read/"; break;
                    
                case PortalUrls.FsmActionableHistoryCreate: route = "FsmActionableHistory/Create/"; break;
                case PortalUrls.FsmAdminActionablesRead: route = "FsmAdminActionables/Read"; break;
                case PortalUrls.FsmAdminCorrectiveActionRead: route = "FsmAdminCorrectiveActions/Read"; break;
                case PortalUrls.FsmAdminUserGroupsRead: route = "FsmAdminUserGroups/Read"; break;
                case PortalUrls.FsmScheduleTasksRead: route = "FsmScheduleTasks/Read/"; break;
                case PortalUrls.FsmScheduleTasksUserGroupsRead: route = "FsmScheduleTasksUserGroups/Read/"; break;
                case PortalUrls.FsmScheduleUnitsRead: route = "FsmScheduleUnits/Read/"; break;
                case PortalUrls.FsmScheduleItemsRead: route = "FsmScheduleItems/Read/"; break;
                    
                case PortalUrls.HBImage: route = "Image/Read/"; break;
                case PortalUrls.HBSystemState: route = "HBSystemState/Read/"; break;
                    
                case PortalUrls.InstallImageRead: route = "InstallImage/Read/"; break;

                case PortalUrls.LoginUser: route = "LoginUser/Create/"; break;
                case PortalUrls.Logout: route = "Logout/Update/"; break;
                    
                case PortalUrls.OrgStatus: route = "OrgStatus/Read/"; break;
                    
                case PortalUrls.SampleTempCreate: route = "SampleTemperature/Create/"; break;
                case PortalUrls.SampleTempRead: route = "SampleTemperature/Read/"; break;
                    
                case PortalUrls.SmiCreate: route = "Smi/Create/"; break;
                case PortalUrls.SmiStart: route = "Smi/Start/"; break;
                case PortalUrls.SmiEnd: route = "Smi/End/"; break;
                case PortalUrls.SmiGraph: route = "SmiGraph/Read/"; break;
                case PortalUrls.SmiProfilesRead: route = "SmiProfiles/Read/"; break;
                case PortalUrls.SmiRead: route = "Smi/Read/"; break;
                case PortalUrls.SmiUpdate: route = "Smi/Update/"; break;
                case PortalUrls.SmisRead: route = "Smis/Read/"; break;
                    
                case PortalUrls.SmiNoteCreate: route = "SmiNote/Create/"; break;
                case PortalUrls.SmiNotesRead: route = "SmiNotes/Read/"; break;
                    
                case PortalUrls.SourceDataRead: route = "SourceData/Read/"; break;
                case PortalUrls.SPointImagesRead: route = "SPointImages/Read/"; break;
                case PortalUrls.SPointState: route = "SPointState/Read/"; break;
                case PortalUrls.SPointTotalView: route = "SPointTotalView/Read/"; break;
                case PortalUrls.SPointsUpdate: route = "SPoints/Update/"; break;
                case PortalUrls.SPointUpdate: route = "SPoint/Update/"; break;

                case PortalUrls.SubContainersRead: route = "SubContainers/Read/"; break;
                    
                case PortalUrls.TdlAutomatedSPointsRead: route = "TdlAutomatedSPoints/Read/"; break;
                case PortalUrls.TdlLogRead: route = "TdlTempLog/Read/"; break;
                case PortalUrls.TdlLogWrite: route = "TdlTempLog/Write/"; break;
                    
                case PortalUrls.TempAuditBySPoint: route = "TempAuditbySPoint/Read/"; break;
                case PortalUrls.TempHistBySPoint: route = "TempHistBySPoint/Read/"; break;
                case PortalUrls.TempGraph: route = "TempGraph/Read/"; break;
                    
                case PortalUrls.UserRead: route = "User/Read/"; break;
            }

            // m_host is read here rather than earlier, so whichever host is set at call time is
            // used.
            return m_host + "/bni/" + route;
        }

        /// <summary>
        /// The enum is nested, so callers write PortalUrlBuilder.PortalUrls.X. Members get implicit
        /// integer values in declaration order, so inserting or reordering members shifts those
        /// numbers. A new member also needs a matching case in GetUrl, or it yields the bare
        /// "/bni/" URL.
        /// </summary>
        public enum PortalUrls
        {
            AccountDevicesRead, AccountTree, AccountSPointProfiles,
            AlertsReportRead, AlertUpdate, CannedNotesRead,
            ContainerRead, DataRangesRead, DeviceConfigLogCreate,
            EntityContainers, EntityDetails, EntityFlatTreeRead,
            FsmActionableHistoryCreate, FsmAdminActionablesRead, FsmAdminCorrectiveActionRead, FsmAdminUserGroupsRead,
            FsmScheduleTasksRead, FsmScheduleTasksUserGroupsRead, FsmScheduleUnitsRead, FsmScheduleItemsRead,
            HBImage, HBSystemState,
            InstallImageRead,
            LoginUser, Logout,
            OrgStatus,
            SampleTempCreate, SampleTempRead,
            SmiCreate, SmiStart, SmiEnd, SmiGraph, SmiProfilesRead, SmiRead, SmiUpdate, SmisRead,
            SmiNoteCreate, SmiNotesRead,
            SourceDataRead, SPointImagesRead, SPointState, SPointTotalView, SPointsUpdate, SPointUpdate,
            SubContainersRead,
            TdlAutomatedSPointsRead, TdlLogRead, TdlLogWrite,
            TempAuditBySPoint, TempHistBySPoint, TempGraph, UserRead
        }
    }
}
