/*
 * Fetches Smi graph data from the portal on a thread-pool thread. RunAsync returns at once, and
 * each call queues its own independent request. Two calls in a row therefore run concurrently and
 * raise RequestComplete twice on the same provider, in whichever order they finish. The reply body
 * is parsed into SmiGraphResponseData only when the request completed, and a JSON error is
 * reported as Feedback with a null result.
 */
using System.Threading;
using EldeLio.Events;
using EldeLio.Http;
using EldeLio.Models.RptObjects;
using EldeLio.Utils;
using Newtonsoft.Json;
using SmiGraphResponse = EldeLio.Models.RptObjects.SmiGraphResponseData;

namespace EldeLio.Providers
{
    public class SmiGraphProvider : ProviderBase<SmiGraphResponse>
    {
        public void RunAsync(SmiGraphRequestData req)
        {
            ThreadPool.QueueUserWorkItem(a => PerformWork(req), null);
        }
        private void PerformWork(SmiGraphRequestData req)
        {
            var sd = JsonConvert.SerializeObject(req);

            var resultantSmiGraphResponse = HttpUtils.ExecutePOSTRequestWithTimeout(PortalUrlBuilder.GetUrl(PortalUrlBuilder.PortalUrls.SmiGraph), sd, LibCache.SessionToken.ToString(), LibSettings.HttpTimeoutSec);
            if (resultantSmiGraphResponse.Exc != null)
            {
                OnFeedback(FeedbackEventType.Err, resultantSmiGraphResponse.Exc.Message);
            }
            SmiGraphResponse smiGraphResponse = null;
            if (resultantSmiGraphResponse.RequestCompleted)
            {
                try { smiGraphResponse = JsonConvert.DeserializeObject<SmiGraphResponse>(resultantSmiGraphResponse.Content); }
                catch (JsonException ex) { OnFeedback(FeedbackEventType.Err, ex.Message); }
            }
            OnRequestComplete(resultantSmiGraphResponse.StatusCode, smiGraphResponse);
        }
    }
}
