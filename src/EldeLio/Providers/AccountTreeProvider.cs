/*
 * Fetches the container tree below one top container. RunAsync queues PerformWork on the thread
 * pool, which POSTs to the account-tree URL, reports any exception through OnFeedback, parses the
 * body only if the request completed, and passes the status code and the tree, or null, to
 * OnRequestComplete.
 */
using EldeLio.Events;
using EldeLio.Http;
using EldeLio.Models.RptObjects;
using EldeLio.Utils;
using System.Threading;


namespace EldeLio.Providers
{
    /// <summary>
    /// Provides the container tree of an account
    /// </summary>
    public class AccountTreeProvider : ProviderBase<HBContainerTree>
    {
        public void RunAsync(long topContainer)
        {
            ThreadPool.QueueUserWorkItem(a => PerformWork(topContainer));
        }
        private void PerformWork(long topContainer)
        {
            // No body is sent here; the container id travels in the URL.
            string requestString = null;
            // The id is appended with no separator, so a topContainer of 42 gives the base URL
            // followed directly by 42.
            POSTRequestResults results = HttpUtils.ExecutePOSTRequestWithTimeout(PortalUrlBuilder.GetUrl(PortalUrlBuilder.PortalUrls.AccountTree) + topContainer.ToString(), requestString, LibCache.SessionToken.ToString(), LibSettings.HttpTimeoutSec);
            if (results.Exc != null)
            {
                OnFeedback(FeedbackEventType.Err, results.Exc.Message);
            }
            HBContainerTree respData = null;
            if (results.RequestCompleted)
            {
                try { respData = Newtonsoft.Json.JsonConvert.DeserializeObject<HBContainerTree>(results.Content); }
                catch (Newtonsoft.Json.JsonException ex) { OnFeedback(FeedbackEventType.Err, ex.Message); }
            }
            OnRequestComplete(results.StatusCode, respData);
        }
    }
}
