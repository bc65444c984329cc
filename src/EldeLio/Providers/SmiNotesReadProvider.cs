/*
 * Reads the notes of an Smi from the portal in the background. PerformWork serializes
 * SmiNotesReadRequestData, posts it with the cached session token and the configured timeout, and
 * deserializes a completed reply into SmiNotesReadResponseData. Transport exceptions and JSON
 * errors are both raised as Feedback errors. RequestComplete fires last with the status code and
 * the parsed notes, or null when the request did not complete or the body failed to parse.
 */
using System.Threading;
using EldeLio.Events;
using EldeLio.Http;
using EldeLio.Models.RptObjects;
using EldeLio.Utils;
using Newtonsoft.Json;
using SmiNotesReadResponse = EldeLio.Models.RptObjects.SmiNotesReadResponseData;

namespace EldeLio.Providers
{
    public class SmiNotesReadProvider : ProviderBase<SmiNotesReadResponse>
    {
        public void RunAsync(SmiNotesReadRequestData req)
        {
            ThreadPool.QueueUserWorkItem(a => PerformWork(req), null);
        }
        private void PerformWork(SmiNotesReadRequestData req)
        {
            var sd = JsonConvert.SerializeObject(req);

            var resultantSmiNotesReadResponse = HttpUtils.ExecutePOSTRequestWithTimeout(PortalUrlBuilder.GetUrl(PortalUrlBuilder.PortalUrls.SmiNotesRead), sd, LibCache.SessionToken.ToString(), LibSettings.HttpTimeoutSec);
            if (resultantSmiNotesReadResponse.Exc != null)
            {
                OnFeedback(FeedbackEventType.Err, resultantSmiNotesReadResponse.Exc.Message);
            }
            SmiNotesReadResponse SmiNotesReadResponse = null;
            if (resultantSmiNotesReadResponse.RequestCompleted)
            {
                try { SmiNotesReadResponse = JsonConvert.DeserializeObject<SmiNotesReadResponse>(resultantSmiNotesReadResponse.Content); }
                catch (JsonException ex) { OnFeedback(FeedbackEventType.Err, ex.Message); }
            }
            OnRequestComplete(resultantSmiNotesReadResponse.StatusCode, SmiNotesReadResponse);
        }
    }
}
