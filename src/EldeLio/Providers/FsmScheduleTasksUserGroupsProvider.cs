/*
 * Reads the user groups tied to schedule tasks. RunAsync queues PerformWork on the thread pool,
 * which POSTs the request serialized with a fixed date format and the session token. Exceptions
 * and malformed replies are reported through OnFeedback. The status code and the parsed response,
 * or null, reach OnRequestComplete.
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
    /// <summary>
    ///  provider for fetching schedule plan schedule task user groups
    /// </summary>
    public class FsmScheduleTasksUserGroupsProvider : ProviderBase<FsmScheduleTasksUserGroupReadResponse>
    {
        public void RunAsync(FsmScheduleTasksUserGroupReadRequest req)
        {
            ThreadPool.QueueUserWorkItem(a => PerformWork(req));
        }

        private void PerformWork(FsmScheduleTasksUserGroupReadRequest req)
        {
            // Dates are truncated to whole seconds with no offset; 17:45:10.400 is sent as
            // 17:45:10.
            string requestString = JsonConvert.SerializeObject(req, new IsoDateTimeConverter() { DateTimeFormat = "yyyy-MM-ddTHH:mm:ss" });
            POSTRequestResults results = HttpUtils.ExecutePOSTRequestWithTimeout(PortalUrlBuilder.GetUrl(PortalUrlBuilder.PortalUrls.FsmScheduleTasksUserGroupsRead), requestString, LibCache.SessionToken.ToString(), LibSettings.HttpTimeoutSec);
            if (results.Exc != null)
            {
                OnFeedback(FeedbackEventType.Err, results.Exc.Message);
            }
            FsmScheduleTasksUserGroupReadResponse respData = null;
            if (results.RequestCompleted)
            {
                // Only a completed request is parsed; a JsonException is reported and leaves
                // respData null, so listeners still receive the status code.
                try { respData = JsonConvert.DeserializeObject<FsmScheduleTasksUserGroupReadResponse>(results.Content); }
                catch (JsonException ex) { OnFeedback(FeedbackEventType.Err, ex.Message); }
            }
            OnRequestComplete(results.StatusCode, respData);
        }
    }
}
