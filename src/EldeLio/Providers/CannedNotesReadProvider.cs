/*
 * Reads canned notes from the portal. RunAsync queues PerformWork, which POSTs the JSON request
 * with the session token and the configured timeout. It reports transport and parse errors through
 * OnFeedback and finishes with OnRequestComplete, carrying the status code and the parsed response
 * or null.
 */
using EldeLio.Events;
using EldeLio.Http;
using EldeLio.Models.AdminObjects;
using EldeLio.Utils;
using Newtonsoft.Json;
using System.Threading;


namespace EldeLio.Providers
{
    /// <summary>
    /// Provides list of canned notes
    /// </summary>
    public class CannedNotesReadProvider : ProviderBase<CannedNotesReadResponse>
    {
        public void RunAsync(CannedNotesReadRequest req)
        {
            ThreadPool.QueueUserWorkItem(a => PerformWork(req));
        }
        private void PerformWork(CannedNotesReadRequest req)
        {
            string requestString = JsonConvert.SerializeObject(req);
            // The call blocks the pool thread until it returns or the LibSettings timeout runs
            // out.
            POSTRequestResults results = HttpUtils.ExecutePOSTRequestWithTimeout(PortalUrlBuilder.GetUrl(PortalUrlBuilder.PortalUrls.CannedNotesRead), requestString, LibCache.SessionToken.ToString(), LibSettings.HttpTimeoutSec);
            if (results.Exc != null)
            {
                OnFeedback(FeedbackEventType.Err, results.Exc.Message);
            }
            CannedNotesReadResponse respData = null;
            if (results.RequestCompleted)
            {
                // Only a JsonException is caught here; in that case respData stays null.
                try { respData = JsonConvert.DeserializeObject<CannedNotesReadResponse>(results.Content); }
                catch (JsonException ex) { OnFeedback(FeedbackEventType.Err, ex.Message); }
            }
            OnRequestComplete(results.StatusCode, respData);
        }
    }
}
