/*
 * Lowercase and snake_case names let it bind by name to the fields of a Twilio error reply.
 */
namespace EldeLio.Models.CommObjects
{
    public class TwilioExceptionResponse
    {
        public string code { get; set; }
        public string detail { get; set; }
        public string message { get; set; }
        public string more_info { get; set; }
        public string status { get; set; }
    }
}
