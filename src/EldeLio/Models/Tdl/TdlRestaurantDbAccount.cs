using EldeLio.Utils;

namespace EldeLio.Models.Tdl
{
    /// <summary>
    /// Restaurant DB Account data
    /// </summary>
    public class TdlRestaurantDbAccount
    {
        /// <summary>
        /// Primary Key
        /// </summary>
        public long PKey { get; set; }

        /// <summary>
        /// Description of the Account (Restaurant Location)
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// TDL Location Code
        /// </summary>
        /// <remarks>Must be a non-empty string containing a number starting with 1..9</remarks>
        public string LocationCode { get; set; }

        /// <summary>
        /// TDL Account IANA Time-Zone Primary Key
        /// </summary>
        public int TimeZonePkey { get; set; }

        /// <summary>
        /// UTC Offset for Account, in minutes
        /// </summary>
        public int UTCOffsetMins { get; set; }

        /// <summary>
        /// Created in the constructor, so it is never null on a new account.
        /// </summary>
        public TdlAccountState AccountState { get; set; }

        /// <summary>
        /// Default LocationCode "0000" converts to 0, so a new account is not active until a real
        /// code is set.
        /// </summary>
        public TdlRestaurantDbAccount ()
        {
            this.LocationCode = "0000";
            this.TimeZonePkey = 15;
            this.UTCOffsetMins = -240;
            this.AccountState = new TdlAccountState();
        }

        /// <summary>
        /// Active only when the trimmed code is non-blank, does not start with "-", and converts to
        /// a number above zero.
        /// </summary>
        public bool IsActive()
        {
            if (string.IsNullOrWhiteSpace(LocationCode))
            {
                return false;
            }
            
            string locCode = LocationCode.Trim();
            if (locCode.StartsWith("-"))
            {
                // Invalid or inactive account
                return false;
            }
            
            // With a fallback of 0, a code that does not convert counts as inactive.
            int intLoc = StrUtils.CvtStrToInt(locCode, 0);
            return (intLoc > 0);
        }
    }
}
