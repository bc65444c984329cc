/*
 * Reads one install image, identified by a numeric key, on a background thread. PerformWork posts
 * a null body to the install-image URL with the key appended, using the cached session token and
 * the configured timeout. Errors from the call or from JSON parsing become Feedback events, and
 * RequestComplete reports the status code with the parsed InstallImage or null.
 */
using System.Threading;
using EldeLio.Events;
using EldeLio.Http;
using EldeLio.Models.AdminObjects;
using EldeLio.Utils;
using Newtonsoft.Json;
using static EldeLio.Utils.PortalUrlBuilder;

namespace EldeLio.Providers
{
    public class InstallImageReadProvider : ProviderBase<InstallImage>
    {
        public void RunAsync(long pKey)
        {
            ThreadPool.QueueUserWorkItem(a => PerformWork(pKey), null);
        }

        private void PerformWork(long pKey)
        {
            string sd = null;

            // The key is concatenated straight onto the URL text with no separator inserted, so
            // key 42 produces the base URL immediately followed by "42".
            var resultantInstallImageResponse = HttpUtils.ExecutePOSTRequestWithTimeout(GetUrl(PortalUrls.InstallImageRead) + pKey, sd, LibCache.SessionToken.ToString(), LibSettings.HttpTimeoutSec);
            if (resultantInstallImageResponse.Exc != null)
            {
                OnFeedback(FeedbackEventType.Err, resultantInstallImageResponse.Exc.Message);
            }
            InstallImage installImageResponse = null;
            if (resultantInstallImageResponse.RequestCompleted && resultantInstallImageResponse != null)
            {
                try { installImageResponse = JsonConvert.DeserializeObject<InstallImage>(resultantInstallImageResponse.Content); }
                catch (JsonException ex) { OnFeedback(FeedbackEventType.Err, ex.Message); }
            }
            OnRequestComplete(resultantInstallImageResponse.StatusCode, installImageResponse);
        }
    }
}
