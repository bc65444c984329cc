/*
 * Posts an Smi end request in the background and reports the outcome through the inherited events.
 * The work item serializes SmiEndRequestData, sends it with the session token and timeout, and
 * deserializes a completed reply into SmiEndResponseData. Callers should subscribe to Feedback and
 * RequestComplete before calling RunAsync, because the work may finish as soon as it is queued.
 * Within a run, Feedback is raised before RequestComplete.
 */
using System.Threading;
using EldeLio.Events;
using EldeLio.Http;
using EldeLio.Models.RptObjects;
using EldeLio.Utils;
using Newtonsoft.Json;
using SmiEndResponse = EldeLio.Models.RptObjects.SmiEndResponseData;

namespace EldeLio.Providers
{
    public class SmiEndProvider : ProviderBase<SmiEndResponse>
    {
        public void RunAsync(SmiEndRequestData req)
        {
            ThreadPool.QueueUserWorkItem(a => PerformWork(req), null);
        }
        private void PerformWork(SmiEndRequestData req)
        {
            var sd = JsonConvert.SerializeObject(req);

            var resultantSmiEndResponse = HttpUtils.ExecutePOSTRequestWithTimeout(PortalUrlBuilder.GetUrl(PortalUrlBuilder.PortalUrls.SmiEnd), sd, LibCache.SessionToken.ToString(), LibSettings.HttpTimeoutSec);
            if (resultantSmiEndResponse.Exc != null)
            {
                OnFeedback(FeedbackEventType.Err, resultantSmiEndResponse.Exc.Message);
            }
            SmiEndResponse smiEndResponse = null;
            if (resultantSmiEndResponse.RequestCompleted)
            {
                try { smiEndResponse = JsonConvert.DeserializeObject<SmiEndResponse>(resultantSmiEndResponse.Content); }
                catch (JsonException ex) { OnFeedback(FeedbackEventType.Err, ex.Message); }
            }
            OnRequestComplete(resultantSmiEndResponse.StatusCode, smiEndResponse);
        }
    }
}
