/*
 * Shapes for reading and replacing the permissions granted to user groups. Each
 * FsmUserGroupPermission pairs a group key with a permission ID. Reads can be scoped by org and
 * group or by user, and the update request carries one group's full permission ID list.
 */
using System;
using System.Collections.Generic;
using EldeLio.Models.AdminObjects;

namespace EldeLio.Models.FsmObjects
{
    #region UserGroupPermissions

        public class FsmUserGroupPermission
        {
            #region Properties

            public Int64 UserGroupPKey { get; set; }

            public Int32 PermissionID { get; set; }

            #endregion
        }

        public class FsmUserGroupPermissionsReadRequest
        {
            #region Properties

            public Int64 AdminOrgMasterPkey { get; set; }

            /// <summary>
            /// This is an Int32 here, while FsmUserGroupPermission and the update request hold
            /// UserGroupPKey as an Int64.
            /// </summary>
            public Int32 UserGroupPKey { get; set; }

            #endregion
        }

        public class FsmUserGroupPermissionsByUserReadRequest
        {
            #region Properties

            public Int64 UserPKey { get; set; }

            #endregion
        }

        public class FsmUserGroupPermissionsReadResponse
        {
            #region Properties

            public List<FsmUserGroupPermission> FsmUserGroupPermissions { get; set; }

            #endregion
        }

        public class FsmUserGroupPermissionsUpdateRequest
        {
            #region Properties

            public FsmUserGroupPermissionsUpdateRequest()
            {
                // Initialised empty so IDs can be added directly. If none are added, an empty list
                // is sent rather than null.
                PermissionIDs = new List<int>();
            }

            public Int64 AdminOrgMasterPkey { get; set; }

            public Int64 UserGroupPKey { get; set; }

            public List<int> PermissionIDs { get; set; }

            #endregion
        }
        public class FsmUserGroupPermissionsUpdateResponse
        {
            #region Properties

            public UpdateObjectResult Result { get; set; }

            #endregion
        }

    #endregion
}
