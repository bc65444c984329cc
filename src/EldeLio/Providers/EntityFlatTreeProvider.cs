/*
 * Reads a flat list of a container tree. RunAsync queues PerformWork on the thread pool, which
 * POSTs the serialized request, reports errors through OnFeedback, and parses the body only when
 * one arrived. It ends by passing the status code and the result, or null, to OnRequestComplete.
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
    /// Provides flat list of a container's tree
    /// </summary>
    public class EntityFlatTreeProvider : ProviderBase<EntityFlatTreeData>
    {
        public void RunAsync(EntityFlatTreeRequestData req)
        {
            ThreadPool.QueueUserWorkItem(a => PerformWork(req));
        }
        private void PerformWork(EntityFlatTreeRequestData req)
        {
            string requestString = JsonConvert.SerializeObject(req);
            POSTRequestResults results = HttpUtils.ExecutePOSTRequestWithTimeout(PortalUrlBuilder.GetUrl(PortalUrlBuilder.PortalUrls.EntityFlatTreeRead), requestString, LibCache.SessionToken.ToString(), LibSettings.HttpTimeoutSec);
            if (results.Exc != null)
            {
                OnFeedback(FeedbackEventType.Err, results.Exc.Message);
            }
            EntityFlatTreeData respData = null;
            // Parsing needs both a completed request and non-null content; otherwise respData
            // stays null.
            if (results.RequestCompleted && results.Content != null)
            {
                try { respData = JsonConvert.DeserializeObject<EntityFlatTreeData>(results.Content); }
                catch (JsonException ex) { OnFeedback(FeedbackEventType.Err, ex.Message); }
            }
            OnRequestComplete(results.StatusCode, respData);
        }
    }
}
