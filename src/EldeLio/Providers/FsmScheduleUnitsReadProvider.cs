/*
 * Sends a schedule-units read request to the portal on a thread-pool thread and reports the
 * outcome through the events inherited from ProviderBase. RunAsync only queues the work.
 * PerformWork serializes the request, posts it with the cached session token and the configured
 * timeout, then deserializes the reply. Errors surface as Feedback events, and RequestComplete
 * fires last with the HTTP status code and either the parsed response or null.
 */
using System.Threading;
using EldeLio.Events;
using EldeLio.Http;
using EldeLio.Models.FsmObjects;
using EldeLio.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace EldeLio.Providers
{
    public class FsmScheduleUnitsReadProvider : ProviderBase<FsmScheduleUnitsReadResponse>
    {
        public void RunAsync(FsmScheduleUnitsReadRequest req)
        {
            ThreadPool.QueueUserWorkItem(a => PerformWork(req), null);
        }

        private void PerformWork(FsmScheduleUnitsReadRequest req)
        {
            // DateTime values are written to whole seconds, with no fractional part or time-zone
            // suffix, and are formatted as stored without any conversion.
            var sd = JsonConvert.SerializeObject(req,
                new IsoDateTimeConverter { DateTimeFormat = "yyyy-MM-ddTHH:mm:ss" });

            POSTRequestResults resultantFsmScheduleUnitsReadResponse = HttpUtils.ExecutePOSTRequestWithTimeout(PortalUrlBuilder.GetUrl(PortalUrlBuilder.PortalUrls.FsmScheduleUnitsRead), sd, LibCache.SessionToken.ToString(), LibSettings.HttpTimeoutSec);

            if (resultantFsmScheduleUnitsReadResponse.Exc != null)
            {
                OnFeedback(FeedbackEventType.Err, resultantFsmScheduleUnitsReadResponse.Exc.Message);
            }
            FsmScheduleUnitsReadResponse fsmScheduleUnitsReadResponse = null;
            if (resultantFsmScheduleUnitsReadResponse.RequestCompleted)
            {
                try { fsmScheduleUnitsReadResponse = JsonConvert.DeserializeObject<FsmScheduleUnitsReadResponse>(resultantFsmScheduleUnitsReadResponse.Content); }
                catch (JsonException ex) { OnFeedback(FeedbackEventType.Err, ex.Message); }
            }
            OnRequestComplete(resultantFsmScheduleUnitsReadResponse.StatusCode, fsmScheduleUnitsReadResponse);
        }
    }
}
