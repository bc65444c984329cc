/*
 * Shapes for reading and replacing the links between users and user groups. FsmAdminUserUserGroup
 * is one link with its own key and group type. The read request narrows results by optional user
 * and group keys plus a group type. The update request carries one user key with that user's list
 * of links.
 */
using EldeLio.Fsm;
using EldeLio.Models.AdminObjects;
using System;
using System.Collections.Generic;

namespace EldeLio.Models.FsmObjects
{
    #region UserUserGroup

        public class FsmAdminUserUserGroupReadRequest
        {
            #region Properties

            /// <summary>
            /// Both keys are nullable, so a read can be scoped by user, by group, or by both.
            /// GroupType is not nullable here, unlike on FsmAdminUserGroupReadRequest.
            /// </summary>
            public Int64? UserPKey { get; set; }
            public Int64? UserGroupPKey { get; set; }
            public EGroupType GroupType { get; set; }

            #endregion
        }

        public class FsmAdminUserUserGroupReadResponse
        {
            #region Properties

            public List<FsmAdminUserUserGroup> FsmAdminUserUserGroups { get; set; }

            #endregion
        }

        public class FsmAdminUserUserGroup
        {
            #region Properties

            public Int64 PKey { get; set; }
            public Int64 UserPKey { get; set; }
            public Int64 UserGroupPKey { get; set; }
            public EGroupType GroupType { get; set; }

            #endregion
        }


        public class FsmAdminUserUserGroupUpdateRequest
        {
            #region Properties

            public Int64 UserPKey { get; set; }
            /// <summary>
            /// Sent as a whole list for the one UserPKey above, not as single changes.
            /// </summary>
            public List<FsmAdminUserUserGroup> FsmAdminUserUserGroups { get; set; }

            #endregion
        }
        public class FsmAdminUserUserGroupUpdateResponse
        {
            #region Properties

            public UpdateObjectResult Result { get; set; }

            #endregion
        }

    #endregion
}
