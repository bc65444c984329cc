/*
 * Sends a logout call to the portal in the background, with an empty body and no session token
 * argument. A transport exception is reported through Feedback. RequestComplete then follows with
 * the status code and an empty string, since no reply body is read.
 */
using System.Threading;
using EldeLio.Events;
using EldeLio.Http;
using EldeLio.Utils;

namespace EldeLio.Providers
{
    public class LogoutProvider : ProviderBase<string>
    {
        public void RunAsync()
        {
            ThreadPool.QueueUserWorkItem(a => PerformWork(), null);
        }

        private void PerformWork()
        {
            var sd = "";

            var resultantLogoutResponse = HttpUtils.ExecutePOSTRequestWithTimeout(PortalUrlBuilder.GetUrl(PortalUrlBuilder.PortalUrls.Logout), sd, null, LibSettings.HttpTimeoutSec);
            if (resultantLogoutResponse.Exc != null)
            {
                OnFeedback(FeedbackEventType.Err, resultantLogoutResponse.Exc.Message);
            }
            OnRequestComplete(resultantLogoutResponse.StatusCode, "");
        }
    }
}
