/*
 * Reads every container of the entity. RunAsync queues PerformWork on the thread pool, which POSTs
 * an empty request model and parses the reply into a wrapper object. It then passes only the
 * wrapper's container list, or null, with the status code to OnRequestComplete, and reports errors
 * through OnFeedback along the way.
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
    /// Provides list of containers data for entity
    /// </summary>
    public class EntityContainersProvider : ProviderBase<List<HBContainer>>
    {
        public void RunAsync()
        {
            ThreadPool.QueueUserWorkItem(a => PerformWork());
        }
        private void PerformWork()
        {
            // None of this model's values are set here; it is serialized as is to form the body.
            var req = new EntityContainersRequestData(); // just to reuse existing models
            string requestString = JsonConvert.SerializeObject(req);
            POSTRequestResults results = HttpUtils.ExecutePOSTRequestWithTimeout(PortalUrlBuilder.GetUrl(PortalUrlBuilder.PortalUrls.EntityContainers), requestString, LibCache.SessionToken.ToString(), LibSettings.HttpTimeoutSec);
            if (results.Exc != null)
            {
                OnFeedback(FeedbackEventType.Err, results.Exc.Message);
            }
            EntityContainersResponseData serverResponse = null;
            if (results.RequestCompleted)
            {
                // A completed request with no content skips parsing, so serverResponse stays null.
                if (results.Content != null)
                {
                    try { serverResponse = JsonConvert.DeserializeObject<EntityContainersResponseData>(results.Content); }
                    catch (JsonException ex) { OnFeedback(FeedbackEventType.Err, ex.Message); }
                }
            }
            // The list is unwrapped from the response. A missing response, whether from a failed
            // request, no content or a parse error, yields null.
            var respData = serverResponse != null ? serverResponse.EntityContainerList : null;
            OnRequestComplete(results.StatusCode, respData);
        }
    }
}
