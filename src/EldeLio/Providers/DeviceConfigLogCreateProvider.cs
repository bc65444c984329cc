/*
 * Creates a device config log entry in the portal. RunAsync queues PerformWork, which POSTs the
 * JSON request with the session token and timeout. Any exception or parse failure is reported
 * through OnFeedback, and the status code with the parsed create response, or null, goes to
 * OnRequestComplete.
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
    /// Provides creation of a device config log entry in portal
    /// </summary>
    public class DeviceConfigLogCreateProvider : ProviderBase<DeviceConfigLogCreateResponseData>
    {
        /// <summary>
        /// Returns at once; the outcome arrives only through the feedback and completion callbacks.
        /// </summary>
        public void RunAsync(DeviceConfigLogCreateRequestData req)
        {
            ThreadPool.QueueUserWorkItem(a => PerformWork(req));
        }
        private void PerformWork(DeviceConfigLogCreateRequestData req)
        {
            string requestString = JsonConvert.SerializeObject(req);
            POSTRequestResults results = HttpUtils.ExecutePOSTRequestWithTimeout(PortalUrlBuilder.GetUrl(PortalUrlBuilder.PortalUrls.DeviceConfigLogCreate), requestString, LibCache.SessionToken.ToString(), LibSettings.HttpTimeoutSec);
            if (results.Exc != null)
            {
                OnFeedback(FeedbackEventType.Err, results.Exc.Message);
            }
            DeviceConfigLogCreateResponseData respData = null;
            if (results.RequestCompleted)
            {
                // When parsing fails, the status code is still passed on, together with a null
                // response.
                try { respData = JsonConvert.DeserializeObject<DeviceConfigLogCreateResponseData>(results.Content); }
                catch (JsonException ex) { OnFeedback(FeedbackEventType.Err, ex.Message); }
            }
            OnRequestComplete(results.StatusCode, respData);
        }
    }
}
