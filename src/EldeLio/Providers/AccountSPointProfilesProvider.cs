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
    /// Provides list of SPoint profiles for an account container
    /// </summary>
    public class AccountSPointProfilesProvider : ProviderBase<List<SPointProfile>>
    {
        /// <summary>
        /// Returns immediately. Results and errors arrive later on a thread-pool thread, not on the
        /// UI thread.
        /// </summary>
        public void RunAsync(long topContainer)
        {
            ThreadPool.QueueUserWorkItem(a => PerformWork(topContainer));
        }
        private void PerformWork(long topContainer)
        {
            /// the request data here is a post json so we can use it for bool and overkill, however it's just a bool
            var req = new SPointProfileRequestData() { AccountContainerPkey = topContainer, SelectableOnly = false };
            string requestString = JsonConvert.SerializeObject(req);
            // The container key is also appended to the URL. For example, 42 gives the profiles
            // endpoint followed by "42".
            POSTRequestResults results = HttpUtils.ExecutePOSTRequestWithTimeout(PortalUrlBuilder.GetUrl(PortalUrlBuilder.PortalUrls.AccountSPointProfiles) + topContainer.ToString(), requestString, LibCache.SessionToken.ToString(), LibSettings.HttpTimeoutSec);
            if (results.Exc != null)
            {
                OnFeedback(FeedbackEventType.Err, results.Exc.Message);
            }
            // Null when the request did not complete. OnRequestComplete is raised in every case.
            List<SPointProfile> respData = null;
            if (results.RequestCompleted)
            {
                try { respData = JsonConvert.DeserializeObject<List<SPointProfile>>(results.Content); }
                catch (JsonException ex) { OnFeedback(FeedbackEventType.Err, ex.Message); }
            }
            OnRequestComplete(results.StatusCode, respData);
        }
    }
}
