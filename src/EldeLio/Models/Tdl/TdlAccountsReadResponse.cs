/*
 * Holds TdlRestaurantDbAccount results; Accounts starts empty rather than null, so callers can
 * iterate it directly.
 */
using System.Collections.Generic;


namespace EldeLio.Models.Tdl
{
    public class TdlAccountsReadResponse
    {
        public TdlAccountsReadResponse()
        {
            Accounts = new List<TdlRestaurantDbAccount>();
        }

        public List<TdlRestaurantDbAccount> Accounts { get; set; }
    }
}
