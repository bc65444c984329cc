/*
 * Sends an alert update to the portal on a thread-pool thread. The request object is serialized to
 * JSON and POSTed with the session token and timeout. Errors go to OnFeedback, and the parsed
 * reply, or null, goes with the status code to OnRequestComplete.
 */
using EldeLio.Events;
using EldeLio.Http;
using EldeLio.Models.RptObjects;
using EldeLio.Utils;
using Newtonsoft.Json;
using System.Threading;


namespace EldeLio.Providers
{
    /// <summary>
    /// Provides update of an alert in portal
    /// </summary>
    public class AlertUpdateProvider : ProviderBase<AlertUpdateResponseData>
    {
        public void RunAsync(AlertUpdateRequestData req)
        {
            ThreadPool.QueueUserWorkItem(a => PerformWork(req));
        }
        private void PerformWork(AlertUpdateRequestData req)
        {
            string requestString = JsonConvert.SerializeObject(req);
            POSTRequestResults results = HttpUtils.ExecutePOSTRequestWithTimeout(PortalUrlBuilder.GetUrl(PortalUrlBuilder.PortalUrls.AlertUpdate), requestString, LibCache.SessionToken.ToString(), LibSettings.HttpTimeoutSec);
            // This check and the RequestCompleted check are independent. An error can be reported,
            // and the body still parsed if the request also counts as completed.
            if (results.Exc != null)
            {
                OnFeedback(FeedbackEventType.Err, results.Exc.Message);
            }
            AlertUpdateResponseData respData = null;
            if (results.RequestCompleted)
            {
                try { respData = JsonConvert.DeserializeObject<AlertUpdateResponseData>(results.Content); }
                catch (JsonException ex) { OnFeedback(FeedbackEventType.Err, ex.Message); }
            }
            // This is reached on each path once the POST returns, so listeners must handle a null
            // reply.
            OnRequestComplete(results.StatusCode, respData);
        }
    }
}
