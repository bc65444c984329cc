/*
 * Creates a note on an Smi through the portal in the background; the provider's response type is
 * an alias for SmiNoteCreateResponseData. RunAsync queues PerformWork, which serializes
 * SmiNoteCreateRequestData, posts it with the session token and timeout, and parses a completed
 * reply. A transport exception or a JSON error is reported through Feedback. RequestComplete then
 * delivers the status code with the created-note response or null.
 */
using System.Threading;
using EldeLio.Events;
using EldeLio.Http;
using EldeLio.Models.RptObjects;
using EldeLio.Utils;
using Newtonsoft.Json;
using TripNoteCreateResponse = EldeLio.Models.RptObjects.SmiNoteCreateResponseData;

namespace EldeLio.Providers
{
    public class TripNoteCreateProvider : ProviderBase<TripNoteCreateResponse>
    {
        public void RunAsync(SmiNoteCreateRequestData req)
        {
            ThreadPool.QueueUserWorkItem(a => PerformWork(req), null);
        }
        private void PerformWork(SmiNoteCreateRequestData req)
        {
            var sd = JsonConvert.SerializeObject(req);

            var resultantTripNoteCreateResponse = HttpUtils.ExecutePOSTRequestWithTimeout(PortalUrlBuilder.GetUrl(PortalUrlBuilder.PortalUrls.SmiNoteCreate), sd, LibCache.SessionToken.ToString(), LibSettings.HttpTimeoutSec);
            if (resultantTripNoteCreateResponse.Exc != null)
            {
                OnFeedback(FeedbackEventType.Err, resultantTripNoteCreateResponse.Exc.Message);
            }
            TripNoteCreateResponse tripNoteCreateResponse = null;
            if (resultantTripNoteCreateResponse.RequestCompleted)
            {
                try { tripNoteCreateResponse = JsonConvert.DeserializeObject<TripNoteCreateResponse>(resultantTripNoteCreateResponse.Content); }
                catch (JsonException ex) { OnFeedback(FeedbackEventType.Err, ex.Message); }
            }
            OnRequestComplete(resultantTripNoteCreateResponse.StatusCode, tripNoteCreateResponse);
        }
    }
}
