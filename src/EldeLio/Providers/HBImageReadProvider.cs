/*
 * Fetches a list of image records from the portal in the background: RunAsync queues PerformWork
 * on the thread pool, which posts the serialized request with the session token and timeout. A
 * transport exception is reported through Feedback but does not stop the flow. The body is parsed
 * only when the request completed, and RequestComplete then fires with the status code and the
 * list, or null if the call or the parse failed.
 */
using System.Collections.Generic;
using System.Threading;
using EldeLio.Events;
using EldeLio.Http;
using EldeLio.Models.AdminObjects;
using EldeLio.Utils;
using Newtonsoft.Json;

namespace EldeLio.Providers
{
    public class HBImageReadProvider : ProviderBase<List<HBImage>>
    {
        public void RunAsync(HBImageReadRequest req)
        {
            ThreadPool.QueueUserWorkItem(a => PerformWork(req), null);
        }

        private void PerformWork(HBImageReadRequest req)
        {
            var sd = JsonConvert.SerializeObject(req);

            var resultantHBImageReadResponse = HttpUtils.ExecutePOSTRequestWithTimeout(PortalUrlBuilder.GetUrl(PortalUrlBuilder.PortalUrls.HBImage), sd, LibCache.SessionToken.ToString(), LibSettings.HttpTimeoutSec);
            if (resultantHBImageReadResponse.Exc != null)
            {
                OnFeedback(FeedbackEventType.Err, resultantHBImageReadResponse.Exc.Message);
            }
            List<HBImage> hbImageReadResponse = null;
            if (resultantHBImageReadResponse.RequestCompleted)
            {
                try { hbImageReadResponse = JsonConvert.DeserializeObject<List<HBImage>>(resultantHBImageReadResponse.Content); }
                catch (JsonException ex) { OnFeedback(FeedbackEventType.Err, ex.Message); }
            }
            OnRequestComplete(resultantHBImageReadResponse.StatusCode, hbImageReadResponse);
        }
    }
}
