/*
 * Lookup rows describing permissions. Each row has a key, a permission ID and a permission group
 * ID, display text, heading, internal and system-default flags, internal info, and the
 * EAccountFeatures value tied to it. The response only lists these rows.
 */
using System;
using System.Collections.Generic;
using EldeLio.Models.AdminObjects;

namespace EldeLio.Models.FsmObjects
{
    #region PermissionsLookup

        public class FsmPermissionLookup
        {
            #region Properties

            public Int32 PKey { get; set; }

            public Int32 PermissionID { get; set; }

            public Int32 PermissionGroupID { get; set; }

            public String Description { get; set; }

            public Boolean IsHeading { get; set; }

            public Boolean IsInternal { get; set; }

            public Boolean IsSystemDefault { get; set; }

            public String InternalInfo { get; set; }

            /// <summary>
            /// Typed as EAccountFeatures, not as a string, so it carries the enum value directly.
            /// </summary>
            public EAccountFeatures AccountFeatures { get; set; }

            #endregion

        }

        public class FsmPermissionsLookupReadResponse
        {
            #region Properties

            public List<FsmPermissionLookup> FsmPermissionsLookup { get; set; }

            #endregion
        }

    #endregion
}
