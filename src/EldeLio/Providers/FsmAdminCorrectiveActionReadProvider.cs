/*
 * Reads admin corrective actions. RunAsync queues PerformWork, which serializes the request with a
 * fixed date format and POSTs it with the session token and timeout. Transport and parse errors go
 * to OnFeedback. The status code and the parsed response, or null, go to OnRequestComplete.
 */
using EldeLio.Events;
using EldeLio.Http;
using EldeLio.Models.FsmObjects;
using EldeLio.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Threading;

namespace EldeLio.Providers
{
    public class FsmAdminCorrectiveActionReadProvider : ProviderBase<FsmAdminCorrectiveActionReadResponse>
    {
        public void RunAsync(FsmAdminCorrectiveActionReadRequest req)
        {
            ThreadPool.QueueUserWorkItem(a => PerformWork(req));
        }

        private void PerformWork(FsmAdminCorrectiveActionReadRequest req)
        {
            // Dates are sent without milliseconds or offset; a time of 23:59:59.999 is sent as
            // 23:59:59.
            string requestString = JsonConvert.SerializeObject(req, new IsoDateTimeConverter() { DateTimeFormat = "yyyy-MM-ddTHH:mm:ss" });
            POSTRequestResults results = HttpUtils.ExecutePOSTRequestWithTimeout(PortalUrlBuilder.GetUrl(PortalUrlBuilder.PortalUrls.FsmAdminCorrectiveActionRead), requestString, LibCache.SessionToken.ToString(), LibSettings.HttpTimeoutSec);
            if (results.Exc != null)
            {
                OnFeedback(FeedbackEventType.Err, results.Exc.Message);
            }
            FsmAdminCorrectiveActionReadResponse respData = null;
            if (results.RequestCompleted)
            {
                try { respData = JsonConvert.DeserializeObject<FsmAdminCorrectiveActionReadResponse>(results.Content); }
                catch (JsonException ex) { OnFeedback(FeedbackEventType.Err, ex.Message); }
            }
            // The caller gets the status code even when the body could not be parsed.
            OnRequestComplete(results.StatusCode, respData);
        }
    }
}
