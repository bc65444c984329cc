/*
 * Reads the admin actionables that match a request. RunAsync returns at once after queuing
 * PerformWork on the thread pool. That method POSTs the request with a fixed date format, reports
 * exceptions and parse errors through OnFeedback, and delivers the status code and the response,
 * or null, through OnRequestComplete.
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
    public class FsmAdminActionablesReadProvider : ProviderBase<FsmAdminActionablesReadResponse>
    {
        public void RunAsync(FsmAdminActionablesReadRequest req)
        {
            ThreadPool.QueueUserWorkItem(a => PerformWork(req));
        }

        private void PerformWork(FsmAdminActionablesReadRequest req)
        {
            // The fixed format drops fractional seconds and any offset from every date in the
            // request.
            string requestString = JsonConvert.SerializeObject(req, new IsoDateTimeConverter() { DateTimeFormat = "yyyy-MM-ddTHH:mm:ss" });
            POSTRequestResults results = HttpUtils.ExecutePOSTRequestWithTimeout(PortalUrlBuilder.GetUrl(PortalUrlBuilder.PortalUrls.FsmAdminActionablesRead), requestString, LibCache.SessionToken.ToString(), LibSettings.HttpTimeoutSec);
            if (results.Exc != null)
            {
                OnFeedback(FeedbackEventType.Err, results.Exc.Message);
            }
            FsmAdminActionablesReadResponse respData = null;
            if (results.RequestCompleted)
            {
                try { respData = JsonConvert.DeserializeObject<FsmAdminActionablesReadResponse>(results.Content); }
                catch (JsonException ex) { OnFeedback(FeedbackEventType.Err, ex.Message); }
            }
            // This call runs on the pool thread, and respData is null whenever parsing did not
            // succeed.
            OnRequestComplete(results.StatusCode, respData);
        }
    }
}
