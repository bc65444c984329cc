/*
 * Reads the entity details for one top container. RunAsync queues PerformWork, which POSTs with no
 * body to a URL ending in the container id. It reports errors through OnFeedback and passes the
 * status code and the parsed details, or null, to OnRequestComplete.
 */
using EldeLio.Events;
using EldeLio.Http;
using EldeLio.Models.AdminObjects;
using EldeLio.Utils;
using System.Threading;


namespace EldeLio.Providers
{
    /// <summary>
    /// Provides entity details for 1 top container
    /// </summary>
    public class EntityDetailsProvider : ProviderBase<EntityDetailsResponseData>
    {
        public void RunAsync(long topContainer)
        {
            ThreadPool.QueueUserWorkItem(a => PerformWork(topContainer));
        }
        private void PerformWork(long topContainer)
        {
            // The request carries no body; the id alone selects the entity.
            string requestString = null;
            // The id is appended directly, so 7 gives the base URL followed by 7.
            POSTRequestResults results = HttpUtils.ExecutePOSTRequestWithTimeout(PortalUrlBuilder.GetUrl(PortalUrlBuilder.PortalUrls.EntityDetails) + topContainer.ToString(), requestString, LibCache.SessionToken.ToString(), LibSettings.HttpTimeoutSec);
            if (results.Exc != null)
            {
                OnFeedback(FeedbackEventType.Err, results.Exc.Message);
            }
            EntityDetailsResponseData respData = null;
            if (results.RequestCompleted)
            {
                try { respData = Newtonsoft.Json.JsonConvert.DeserializeObject<EntityDetailsResponseData>(results.Content); }
                catch (Newtonsoft.Json.JsonException ex) { OnFeedback(FeedbackEventType.Err, ex.Message); }
            }
            OnRequestComplete(results.StatusCode, respData);
        }
    }
}
