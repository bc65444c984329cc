/*
 * Reads schedule items for a request. RunAsync queues PerformWork, which POSTs the request
 * serialized with a fixed date format. It reports any exception or parse error through OnFeedback
 * and passes the status code and the parsed response, or null, to OnRequestComplete.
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
    public class FsmScheduleItemsProvider : ProviderBase<FsmScheduleItemsReadResponse>
    {
        public void RunAsync(FsmScheduleItemsReadRequest req)
        {
            ThreadPool.QueueUserWorkItem(a => PerformWork(req));
        }

        private void PerformWork(FsmScheduleItemsReadRequest req)
        {
            // Dates lose fractional seconds and offset here; 12:00:30.75 is sent as 12:00:30.
            string requestString = JsonConvert.SerializeObject(req, new IsoDateTimeConverter() { DateTimeFormat = "yyyy-MM-ddTHH:mm:ss" });
            POSTRequestResults results = HttpUtils.ExecutePOSTRequestWithTimeout(PortalUrlBuilder.GetUrl(PortalUrlBuilder.PortalUrls.FsmScheduleItemsRead), requestString, LibCache.SessionToken.ToString(), LibSettings.HttpTimeoutSec);
            if (results.Exc != null)
            {
                OnFeedback(FeedbackEventType.Err, results.Exc.Message);
            }
            FsmScheduleItemsReadResponse respData = null;
            if (results.RequestCompleted)
            {
                // A failed parse is reported and leaves respData null rather than stopping the
                // completion call.
                try { respData = JsonConvert.DeserializeObject<FsmScheduleItemsReadResponse>(results.Content); }
                catch (JsonException ex) { OnFeedback(FeedbackEventType.Err, ex.Message); }
            }
            OnRequestComplete(results.StatusCode, respData);
        }
    }
}
