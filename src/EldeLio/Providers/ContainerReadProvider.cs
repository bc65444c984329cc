/*
 * Looks up a single container by id. RunAsync queues PerformWork on the thread pool, which sends
 * the id as a one-element JSON list, reports errors through OnFeedback, and extracts the first
 * container of the reply. It then hands the status code and that container, or null, to
 * OnRequestComplete.
 */
using EldeLio.Events;
using EldeLio.Http;
using EldeLio.Models.AdminObjects;
using EldeLio.Utils;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Threading;



namespace EldeLio.Providers
{
    /// <summary>
    /// Provides lookupd of containers
    /// </summary>
    public class ContainerReadProvider : ProviderBase<HBContainer>
    {
        public void RunAsync(long topContainer)
        {
            ThreadPool.QueueUserWorkItem(a => PerformWork(topContainer));
        }
        private void PerformWork(long topContainer)
        {
            // The endpoint takes a list of ids, so the single id is wrapped; 42 serializes as
            // [42].
            var req = new List<long>() { topContainer };
            string requestString = JsonConvert.SerializeObject(req);
            POSTRequestResults results = HttpUtils.ExecutePOSTRequestWithTimeout(PortalUrlBuilder.GetUrl(PortalUrlBuilder.PortalUrls.ContainerRead), requestString, LibCache.SessionToken.ToString(), LibSettings.HttpTimeoutSec);
            if (results.Exc != null)
            {
                OnFeedback(FeedbackEventType.Err, results.Exc.Message);
            }
            HBContainer respData = null;
            if (results.RequestCompleted && results != null)
            {
                List<HBContainer> cts = null;
                try { cts = JsonConvert.DeserializeObject<List<HBContainer>>(results.Content); }
                catch (JsonException ex) { OnFeedback(FeedbackEventType.Err, ex.Message); }
                // Only the first container is kept. An empty list, a null list or a failed parse
                // leaves respData null.
                if (cts != null && cts.Count > 0)
                {
                    respData = cts[0];
                }
            }
            OnRequestComplete(results.StatusCode, respData);
        }
    }
}
