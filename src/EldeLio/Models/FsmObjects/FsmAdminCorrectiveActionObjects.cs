/*
 * Request and response shapes for corrective action reads, creates, updates and deletes, scoped by
 * an admin org master key and a language ID. Responses wrap an UpdateObjectResult or a
 * DeleteObjectResult. The update request passes each string through StrUtils.Left with a fixed
 * limit in its setter.
 */
using EldeLio.Models.AdminObjects;
using EldeLio.Utils;
using System;
using System.Collections.Generic;

namespace EldeLio.Models.FsmObjects
{
    #region CorrectiveAction

        public class FsmAdminCorrectiveActionReadRequest
        {
            #region Properties

            public Int64 AdminOrgMasterPkey { get; set; }
            public byte LanguageID { get; set; }

            #endregion
        }

        public class FsmAdminCorrectiveActionReadResponse
        {
            #region Properties

            public List<FsmAdminCorrectiveAction> FsmAdminCorrectiveActions { get; set; }

            #endregion
        }

        public class FsmAdminCorrectiveActionCreateResponse
        {
            #region Properties

            public UpdateObjectResult Result { get; set; }

            #endregion
        }

        public class FsmAdminCorrectiveActionUpdateRequest
        {
            #region Properties

            public Int64 PKey { get; set; }
            public Int64 AdminOrgMasterPkey { get; set; }
            public byte LanguageID { get; set; }

            const int DescriptionIDMaxLength = 8;

            const int CategoryDescriptionIDMaxLength = 8;

            /// <summary>
            /// Evaluates to 5, the limit passed to StrUtils.Left for CAAbbreviation.
            /// </summary>
            const int CAAbbreviationMaxLength = 3 * 2 - 1;
            /// <summary>
            /// This is a public backing property. Assigning it directly stores the string as given,
            /// without the limit that the CAAbbreviation setter applies.
            /// </summary>
            public string _cAbbreviation { get; set; }
            public string CAAbbreviation
            {
                get { return _cAbbreviation; }
                set
                {
                    // Null is stored as null without calling StrUtils.Left. Only non-null values
                    // are cut to 5.
                    if (value != null)
                        _cAbbreviation = StrUtils.Left(value, CAAbbreviationMaxLength);
                    else
                        _cAbbreviation = null;
                }
            }

            /// <summary>
            /// This is a public backing property as well. Writing to it skips the 8-character limit
            /// applied by CategoryDescriptionID.
            /// </summary>
            public string _categoryDescriptionID { get; set; }
            public string CategoryDescriptionID
            {
                get { return _categoryDescriptionID; }
                set
                {
                    // This follows the same rule as CAAbbreviation: null is kept as null, and
                    // anything else goes through StrUtils.Left with a limit of 8.
                    if (value != null)
                        _categoryDescriptionID = StrUtils.Left(value, CategoryDescriptionIDMaxLength);
                    else
                        _categoryDescriptionID = null;
                }
            }

            public Int64 DescriptionTextLinkID { get; set; }

            const int DescriptionTextMaxLength = 400;
            public string _descriptionText { get; set; }
            public string DescriptionText
            {
                get { return _descriptionText; }
                // Unlike the two setters above, this one has no null check, so even null is handed
                // to StrUtils.Left, with a limit of 400.
                set { _descriptionText = StrUtils.Left(value, DescriptionTextMaxLength); }
            }

            #endregion
        }
        public class FsmAdminCorrectiveActionUpdateResponse
        {
            #region Properties

            public UpdateObjectResult Result { get; set; }

            #endregion
        }

        public class FsmAdminCorrectiveActionDeleteRequest
        {
            #region Properties

            public Int64 PKey { get; set; }

            #endregion
        }

        public class FsmAdminCorrectiveActionDeleteResponse
        {
            /// <summary>
            /// This is a public field rather than a property, unlike the Result members of the
            /// other responses in this file.
            /// </summary>
            public DeleteObjectResult Result;
        }

    #endregion
}
