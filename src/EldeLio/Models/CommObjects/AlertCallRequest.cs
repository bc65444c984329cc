/*
 * Alert call input: To, From, the message text and the alert record key.
 */
using System;

namespace EldeLio.Models.CommObjects
{
    public class AlertCallRequest
    {
        public string To { get; set; }
        public string From { get; set; }
        public Int64 RptAlertPKey { get; set; }
        public string AlertMessage { get; set; }
    }
}
