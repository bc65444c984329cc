/*
 * Records a history entry for an actionable through an asynchronous POST. RunAsync queues
 * PerformWork, which serializes the request with a fixed date format and sends it with the session
 * token and timeout. Errors are reported through OnFeedback, and the status code and the parsed
 * create response, or null, are passed to OnRequestComplete.
 */
using EldeLio.Events;
using EldeLio.Http;
using EldeLio.Models.FsmObjects;
using EldeLio.Utils;
using Newtonsoft.Json;
using System.Threading;
using Newtonsoft.Json.Converters;

namespace EldeLio.Providers
{
    /// <summary>
    /// The response type given to ProviderBase fixes the type passed to OnRequestComplete.
    /// </summary>
    public class FsmActionableHistoryCreateProvider : ProviderBase<FsmActionableHistoryCreateResponse>
    {
        public void RunAsync(FsmActionableHistoryCreateRequest req)
        {
            ThreadPool.QueueUserWorkItem(a => PerformWork(req));
        }

        private void PerformWork(FsmActionableHistoryCreateRequest req)
        {
            // Dates go out as yyyy-MM-ddTHH:mm:ss, without milliseconds or offset; 09:30:15.900
            // becomes 09:30:15.
            string requestString = JsonConvert.SerializeObject(req, new IsoDateTimeConverter() { DateTimeFormat = "yyyy-MM-ddTHH:mm:ss" });
            POSTRequestResults results = HttpUtils.ExecutePOSTRequestWithTimeout(PortalUrlBuilder.GetUrl(PortalUrlBuilder.PortalUrls.FsmActionableHistoryCreate), requestString, LibCache.SessionToken.ToString(), LibSettings.HttpTimeoutSec);
            if (results.Exc != null)
            {
                OnFeedback(FeedbackEventType.Err, results.Exc.Message);
            }
            FsmActionableHistoryCreateResponse respData = null;
            if (results.RequestCompleted)
            {
                try { respData = JsonConvert.DeserializeObject<FsmActionableHistoryCreateResponse>(results.Content); }
                catch (JsonException ex) { OnFeedback(FeedbackEventType.Err, ex.Message); }
            }
            OnRequestComplete(results.StatusCode, respData);
        }
    }
}
