/*
 * Request and response shapes for reading, creating, updating and deleting user groups. Each group
 * is tied to an admin org master key and an EGroupType. Create and update requests route
 * description strings through StrUtils.Left setters with fixed limits. The create request also
 * carries a list of permission IDs, which starts empty.
 */
using EldeLio.Fsm;
using EldeLio.Models.AdminObjects;
using EldeLio.Utils;
using System;
using System.Collections.Generic;

namespace EldeLio.Models.FsmObjects
{
    #region UserGroup

        /// <summary>
        /// A user group as read back, with both its description text and the link ID of that text.
        /// </summary>
        public class FsmAdminUserGroup
        {
            #region Properties

            public Int64 PKey { get; set; }
            public Int64 AdminOrgMasterPkey { get; set; }
            public EGroupType GroupType { get; set; }
            public string DescriptionText { get; set; }
            public Int64 DescriptionTextLinkID { get; set; }

            #endregion
        }

        public class FsmAdminUserGroupReadRequest
        {
            #region Properties

            public Int64 AdminOrgMasterPkey { get; set; }
            public byte LanguageID { get; set; }
            /// <summary>
            /// Nullable here, so a read request can leave the group type unset. By contrast,
            /// GroupType on the group and on its create and update requests always holds a value.
            /// </summary>
            public EGroupType? GroupType { get; set; }

            #endregion
        }

        public class FsmAdminUserGroupReadResponse
        {
            #region Properties

            public List<FsmAdminUserGroup> FsmAdminUserGroups { get; set; }

            #endregion
        }

        public class FsmAdminUserGroupCreateRequest
        {
            #region Properties

            public FsmAdminUserGroupCreateRequest()
            {
                // Starts as an empty list, so IDs can be added at once. A group created with no
                // permissions sends an empty list rather than null, unless the list is reassigned.
                UserGroupPermissionIDs = new List<int>();
            }

            public Int64 AdminOrgMasterPkey { get; set; }
            public byte LanguageID { get; set; }
            public EGroupType GroupType { get; set; }

            const int DescriptionIDMaxLength = 8;

            const int DescriptionTextMaxLength = 400;
            /// <summary>
            /// This is a public backing property. Assigning it directly stores the text without the
            /// 400-character limit applied by DescriptionText.
            /// </summary>
            public string _descriptionText { get; set; }
            public string DescriptionText
            {
                get { return _descriptionText; }
                // There is no null check, so null is also passed to StrUtils.Left, with 400 as the
                // limit.
                set { _descriptionText = StrUtils.Left(value, DescriptionTextMaxLength); }
            }

            public List<int> UserGroupPermissionIDs { get; set; }

            #endregion
        }

        public class FsmAdminUserGroupCreateResponse
        {
            #region Properties

            public UpdateObjectResult Result { get; set; }

            #endregion
        }

        public class FsmAdminUserGroupUpdateRequest
        {
            #region Properties

            public Int64 PKey { get; set; }
            public Int64 AdminOrgMasterPkey { get; set; }
            public EGroupType GroupType { get; set; }
            public byte LanguageID { get; set; }

            const int DescriptionIDMaxLength = 8;
            /// <summary>
            /// This is a public backing property. Writing to it skips the 8-character limit
            /// enforced by DescriptionID.
            /// </summary>
            public string _descriptionID { get; set; }
            public string DescriptionID
            {
                get { return _descriptionID; }
                set
                {
                    // A null ID stays null. Any other value is passed to StrUtils.Left with a
                    // limit of 8.
                    if (value != null)
                        _descriptionID = StrUtils.Left(value, DescriptionIDMaxLength);
                    else
                        _descriptionID = null;
                }
            }

            public Int64 DescriptionTextLinkID { get; set; }

            const int DescriptionTextMaxLength = 400;
            public string _descriptionText { get; set; }
            public string DescriptionText
            {
                get { return _descriptionText; }
                // This works like the create request's DescriptionText: StrUtils.Left with 400,
                // called even for null.
                set { _descriptionText = StrUtils.Left(value, DescriptionTextMaxLength); }
            }

            #endregion
        }
        public class FsmAdminUserGroupUpdateResponse
        {
            #region Properties

            public UpdateObjectResult Result { get; set; }

            #endregion
        }

        public class FsmAdminUserGroupDeleteRequest
        {
            #region Properties

            public Int64 PKey { get; set; }

            #endregion
        }

        public class FsmAdminUserGroupDeleteResponse
        {
            /// <summary>
            /// This is a public field, not a property, unlike the Result of the create and update
            /// responses.
            /// </summary>
            public DeleteObjectResult Result;
        }

    #endregion
}
