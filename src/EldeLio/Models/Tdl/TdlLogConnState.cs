/*
 * Keeps a connection's session state: the read request data, the user id, three session id values
 * and cookies. Clear resets everything except the cookies.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace EldeLio.Models.Tdl
{
    public class TdlLogConnState
    {
        public TdlLogReadRequestData ReadRequestData { get; set; }
        public string UserId { get; set; }
        public string SessionId1Value { get; set; }
        public string SessionId2Value { get; set; }
        public string SessionIdSsoValue { get; set; }
        /// <summary>
        /// Not serialized and not reset by Clear; it starts null.
        /// </summary>
        [JsonIgnore]
        public List<TdlRestCookie> Cookies { get; set; }

        /// <summary>
        /// ReadRequestData is created before Clear runs, because Clear calls into it.
        /// </summary>
        public TdlLogConnState()
        {
            ReadRequestData = new TdlLogReadRequestData();
            Clear();
        }

        public void Clear()
        {
            ReadRequestData.Clear();
            UserId = String.Empty;
            SessionId1Value = String.Empty;
            SessionId2Value = String.Empty;
            SessionIdSsoValue = String.Empty;
        }
    }
}
