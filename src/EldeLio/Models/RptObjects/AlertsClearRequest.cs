/*
 * Request to clear alerts identified by their primary keys.
 */
using System.Collections.Generic;

namespace EldeLio.Models.RptObjects
{
    public class AlertsClearRequest
    {
        public enum ERequestType
        {
            ListOfPKeys
        }

        public ERequestType RequestType;
        public List<long> AlertPKeys { get; private set; } 

        public AlertsClearRequest()
        {
            // The list is created here and has a private setter, so callers add keys to it.
            AlertPKeys = new List<long>();
        }
    }
}
