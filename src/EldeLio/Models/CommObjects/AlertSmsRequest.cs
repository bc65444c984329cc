/*
 * Alert text message input with To, From, a body, a media URL, the account container description
 * and the alert record key.
 */
using System;

namespace EldeLio.Models.CommObjects
{
    public class AlertSmsRequest
    {
        public string To { get; set; }
        public string From { get; set; }
        public string AccountContainerDescription { get; set; }
        public string Body { get; set; }
        public string MediaUrl { get; set; }
        public Int64 RptAlertPKey { get; set; }
    }
}
