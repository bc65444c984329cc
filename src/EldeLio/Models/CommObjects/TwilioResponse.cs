/*
 * Mirrors a Twilio message reply by field name, snake_case included, so a JSON deserializer can
 * map it without attributes. Dates and price are kept as raw strings, so callers must parse them.
 */
using System.Linq;

namespace EldeLio.Models.CommObjects
{
    public class TwilioResponse
    {
        public string sid { get; set; }
        public string date_created { get; set; }
        public string date_updated { get; set; }
        public string date_sent { get; set; }
        public string account_sid { get; set; }
        public string to { get; set; }
        public string from { get; set; }
        public string body { get; set; }
        public string status { get; set; }
        public string[] flags { get; set; }
        public string api_version { get; set; }
        public string price { get; set; }
        public string uri { get; set; }
    }
}
