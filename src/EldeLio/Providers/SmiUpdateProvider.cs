/*
 * Sends an Smi update to the portal on a thread-pool thread. The SmiUpdateRequestData is
 * serialized and posted with the cached session token and the configured timeout. A transport
 * exception is raised as Feedback without stopping the flow. Only a completed request has its body
 * parsed into SmiUpdateResponseData, and RequestComplete fires last with the status code and the
 * parsed response, or null when the call failed or the JSON did not parse.
 */
using System.Threading;
using EldeLio.Events;
using EldeLio.Http;
using EldeLio.Models.RptObjects;
using EldeLio.Utils;
using Newtonsoft.Json;
using SmiUpdateResponse = EldeLio.Models.RptObjects.SmiUpdateResponseData; 

namespace EldeLio.Providers
{
    public class SmiUpdateProvider : ProviderBase<SmiUpdateResponse>
    {
        public void RunAsync(SmiUpdateRequestData req)
        {
            ThreadPool.QueueUserWorkItem(a => PerformWork(req), null);
        }
        private void PerformWork(SmiUpdateRequestData req)
        {
            var sd = JsonConvert.SerializeObject(req);

            var resultantSmiUpdateResponse = HttpUtils.ExecutePOSTRequestWithTimeout(PortalUrlBuilder.GetUrl(PortalUrlBuilder.PortalUrls.SmiUpdate), sd, LibCache.SessionToken.ToString(), LibSettings.HttpTimeoutSec);
            if (resultantSmiUpdateResponse.Exc != null)
            {
                OnFeedback(FeedbackEventType.Err, resultantSmiUpdateResponse.Exc.Message);
            }
            SmiUpdateResponse smiUpdateResponse = null;
            if (resultantSmiUpdateResponse.RequestCompleted)
            {
                try { smiUpdateResponse = JsonConvert.DeserializeObject<SmiUpdateResponse>(resultantSmiUpdateResponse.Content); }
                catch (JsonException ex) { OnFeedback(FeedbackEventType.Err, ex.Message); }
            }
            OnRequestComplete(resultantSmiUpdateResponse.StatusCode, smiUpdateResponse);
        }
    }
}
