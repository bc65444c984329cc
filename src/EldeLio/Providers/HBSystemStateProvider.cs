/*
 * Retrieves the system state from the portal with no request body. The work runs on a thread-pool
 * thread queued by RunAsync, so handlers of Feedback and RequestComplete run on that thread rather
 * than the caller's. An exception from the HTTP call is reported as Feedback first. A completed
 * request is then deserialized into HBSystemState, and RequestComplete delivers the status code
 * with that object or null.
 */
using System.Threading;
using EldeLio.Events;
using EldeLio.Http;
using EldeLio.Models.AdminObjects;
using EldeLio.Utils;
using Newtonsoft.Json;

namespace EldeLio.Providers
{
    public class HBSystemStateProvider : ProviderBase<HBSystemState>
    {
        public void RunAsync()
        {
            ThreadPool.QueueUserWorkItem(a => PerformWork(), null);
        }

        private void PerformWork()
        {
            string sd = null;

            var resultantHBSystemStateResponse = HttpUtils.ExecutePOSTRequestWithTimeout(PortalUrlBuilder.GetUrl(PortalUrlBuilder.PortalUrls.HBSystemState), sd, LibCache.SessionToken.ToString(), LibSettings.HttpTimeoutSec);
            if (resultantHBSystemStateResponse.Exc != null)
            {
                OnFeedback(FeedbackEventType.Err, resultantHBSystemStateResponse.Exc.Message);
            }
            HBSystemState hbSystemStateResponse = null;
            if (resultantHBSystemStateResponse.RequestCompleted && resultantHBSystemStateResponse != null)
            {
                try { hbSystemStateResponse = JsonConvert.DeserializeObject<HBSystemState>(resultantHBSystemStateResponse.Content); }
                catch (JsonException ex) { OnFeedback(FeedbackEventType.Err, ex.Message); }
            }
            OnRequestComplete(resultantHBSystemStateResponse.StatusCode, hbSystemStateResponse);
        }
    }
}
