/*
 * Fetches the list of account devices from the portal without blocking the caller. RunAsync queues
 * PerformWork on the thread pool, which serializes the request to JSON and POSTs it with the
 * LibCache session token and the LibSettings timeout. It reports any transport exception through
 * OnFeedback, parses the body only when the request completed, and ends by passing the status code
 * and the list, or null, to OnRequestComplete.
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
    /// Provides list of account devices for an entity container
    /// </summary>
    public class AccountDevicesProvider : ProviderBase<List<AccountDevice>>
    {
        public void RunAsync(AccountDeviceRequestData req)
        {
            ThreadPool.QueueUserWorkItem(a => PerformWork(req));
        }
        private void PerformWork(AccountDeviceRequestData req)
        {
            string requestString = JsonConvert.SerializeObject(req);
            POSTRequestResults results = HttpUtils.ExecutePOSTRequestWithTimeout(PortalUrlBuilder.GetUrl(PortalUrlBuilder.PortalUrls.AccountDevicesRead), requestString, LibCache.SessionToken.ToString(), LibSettings.HttpTimeoutSec);
            if (results.Exc != null)
            {
                OnFeedback(FeedbackEventType.Err, results.Exc.Message);
            }
            List<AccountDevice> respData = null;
            if (results.RequestCompleted)
            {
                // A malformed body is reported as an error and leaves respData null, so the caller
                // still gets the status code.
                try { respData = JsonConvert.DeserializeObject<List<AccountDevice>>(results.Content); }
                catch (JsonException ex) { OnFeedback(FeedbackEventType.Err, ex.Message); }
            }
            OnRequestComplete(results.StatusCode, respData);
        }
    }
}
