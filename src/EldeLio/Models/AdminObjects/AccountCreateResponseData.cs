using EldeLio.Utils;
using System;
using System.Linq;

namespace EldeLio.Models.AdminObjects
{
    /// <summary>
    /// Result of each step of account creation, plus the new account key.
    /// </summary>
    public class AccountCreateResponseData
    {
        public CreateObjectResult HBContainerResult { get; set; }   // Did the Container creation succeed.
        public CreateObjectResult ProfileResult { get; set; }   // Did the DRanges get created from the Profiles, ProfileResult is not set in the database it is only an answer to the request.
        public AdministrativePropertiesUpdateResponseData AdministrativePropertiesResult { get; set; } // Did the AdministrativeProperties creation succeed.
        /// <summary>
        /// Key of the created account.
        /// </summary>
        public Int64 accPkey { get; set; }
    }
}
