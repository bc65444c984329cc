/*
 * Request naming location strings; Locations starts as an empty list rather than null.
 */
using System.Collections.Generic;


namespace EldeLio.Models.Tdl
{
    public class TdlAccountsReadRequest
    {
        public TdlAccountsReadRequest()
        {
            Locations = new List<string>();
        }

        public List<string> Locations { get; set; }
    }
}
