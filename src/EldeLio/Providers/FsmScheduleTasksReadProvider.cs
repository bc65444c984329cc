/*
 * Reads schedule tasks. PerformWork runs on a thread-pool thread after RunAsync queues it. It
 * POSTs the request with a fixed date format, sends any exception or parse failure to OnFeedback,
 * and hands the status code and the parsed response, or null, to OnRequestComplete.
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
    public class FsmScheduleTasksReadProvider : ProviderBase<FsmScheduleTasksReadResponse>
    {
        public void RunAsync(FsmScheduleTasksReadRequest req)
        {
            ThreadPool.QueueUserWorkItem(a => PerformWork(req));
        }
        private void PerformWork(FsmScheduleTasksReadRequest req)
        {
            // Every date in the request is written as yyyy-MM-ddTHH:mm:ss, so any sub-second part
            // or offset is not sent.
            string requestString = JsonConvert.SerializeObject(req, new IsoDateTimeConverter() { DateTimeFormat = "yyyy-MM-ddTHH:mm:ss" });
            POSTRequestResults results = HttpUtils.ExecutePOSTRequestWithTimeout(PortalUrlBuilder.GetUrl(PortalUrlBuilder.PortalUrls.FsmScheduleTasksRead), requestString, LibCache.SessionToken.ToString(), LibSettings.HttpTimeoutSec);
            if (results.Exc != null)
            {
                OnFeedback(FeedbackEventType.Err, results.Exc.Message);
            }
            FsmScheduleTasksReadResponse respData = null;
            if (results.RequestCompleted)
            {
                try { respData = JsonConvert.DeserializeObject<FsmScheduleTasksReadResponse>(results.Content); }
                catch (JsonException ex) { OnFeedback(FeedbackEventType.Err, ex.Message); }
            }
            // The completion call happens on the pool thread once the POST has returned.
            OnRequestComplete(results.StatusCode, respData);
        }
    }
}
