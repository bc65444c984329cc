/*
 * Starts an Smi through the portal on a thread-pool thread, posting SmiStartRequestData to the Smi
 * start URL with the cached session token and the configured timeout. The reply is parsed into
 * SmiStartResponseData, aliased here as TripStartResponse, but only when the request completed. An
 * exception from the call or a JSON error from the parse is raised as Feedback before
 * RequestComplete. RequestComplete then fires with the status code and the response or null.
 */
using System.Threading;
using EldeLio.Events;
using EldeLio.Http;
using EldeLio.Models.RptObjects;
using EldeLio.Utils;
using Newtonsoft.Json;
using TripStartResponse = EldeLio.Models.RptObjects.SmiStartResponseData;

namespace EldeLio.Providers
{
    public class TripStartProvider : ProviderBase<TripStartResponse>
    {
        public void RunAsync(SmiStartRequestData req)
        {
            ThreadPool.QueueUserWorkItem(a => PerformWork(req), null);
        }

        private void PerformWork(SmiStartRequestData req)
        {
            var sd = JsonConvert.SerializeObject(req);

            var resultantTripStartResponse = HttpUtils.ExecutePOSTRequestWithTimeout(PortalUrlBuilder.GetUrl(PortalUrlBuilder.PortalUrls.SmiStart), sd, LibCache.SessionToken.ToString(), LibSettings.HttpTimeoutSec);
            if (resultantTripStartResponse.Exc != null)
            {
                OnFeedback(FeedbackEventType.Err, resultantTripStartResponse.Exc.Message);
            }
            TripStartResponse tripStartResponse = null;
            if (resultantTripStartResponse.RequestCompleted)
            {
                try { tripStartResponse = JsonConvert.DeserializeObject<TripStartResponse>(resultantTripStartResponse.Content); }
                catch (JsonException ex) { OnFeedback(FeedbackEventType.Err, ex.Message); }
            }
            OnRequestComplete(resultantTripStartResponse.StatusCode, tripStartResponse);
        }
    }
}
