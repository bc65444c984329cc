/*
 * Creates an Smi record on the portal from a thread-pool thread. PerformWork serializes the
 * SmiCreateRequestData and posts it with the cached session token and the configured timeout. Only
 * when the request completed does it parse the body into SmiCreateResponseData. The exception
 * check and the completion check are separate, so a failed call can raise Feedback and still be
 * followed by RequestComplete, with a null response and whatever status code the HTTP helper
 * recorded.
 */
using System.Threading;
using EldeLio.Events;
using EldeLio.Http;
using EldeLio.Models.RptObjects;
using EldeLio.Utils;
using Newtonsoft.Json;
using SmiCreateResponse = EldeLio.Models.RptObjects.SmiCreateResponseData;

namespace EldeLio.Providers
{
    public class SmiCreateProvider : ProviderBase<SmiCreateResponse>
    {
        public void RunAsync(SmiCreateRequestData req)
        {
            ThreadPool.QueueUserWorkItem(a => PerformWork(req), null);
        }
        private void PerformWork(SmiCreateRequestData req)
        {
            var sd = JsonConvert.SerializeObject(req);

            var resultantSmiCreateResponse = HttpUtils.ExecutePOSTRequestWithTimeout(PortalUrlBuilder.GetUrl(PortalUrlBuilder.PortalUrls.SmiCreate), sd, LibCache.SessionToken.ToString(), LibSettings.HttpTimeoutSec);
            if (resultantSmiCreateResponse.Exc != null)
            {
                OnFeedback(FeedbackEventType.Err, resultantSmiCreateResponse.Exc.Message);
            }
            SmiCreateResponse smiCreateResponse = null;
            if (resultantSmiCreateResponse.RequestCompleted)
            {
                try { smiCreateResponse = JsonConvert.DeserializeObject<SmiCreateResponse>(resultantSmiCreateResponse.Content); }
                catch (JsonException ex) { OnFeedback(FeedbackEventType.Err, ex.Message); }
            }
            OnRequestComplete(resultantSmiCreateResponse.StatusCode, smiCreateResponse);
        }
    }
}
