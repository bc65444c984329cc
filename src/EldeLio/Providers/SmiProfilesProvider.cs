/*
 * Loads a list of Smi profiles from the portal on a thread-pool thread. The request object is
 * serialized and posted with the session token and the configured timeout. A completed reply is
 * parsed as a JSON array into a list of SmiProfile. Feedback carries any transport or JSON error
 * message, and RequestComplete delivers the status code with the list, which is null when the call
 * did not complete or the body did not parse.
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
    public class SmiProfilesProvider : ProviderBase<List<SmiProfile>>
    {
        public void RunAsync(SmiProfilesRequestData req)
        {
            ThreadPool.QueueUserWorkItem(a => PerformWork(req), null);
        }
        private void PerformWork(SmiProfilesRequestData req)
        {
            var sd = JsonConvert.SerializeObject(req);
            var resultantSmiProfilesResponse = HttpUtils.ExecutePOSTRequestWithTimeout(PortalUrlBuilder.GetUrl(PortalUrlBuilder.PortalUrls.SmiProfilesRead), sd, LibCache.SessionToken.ToString(), LibSettings.HttpTimeoutSec);
            if (resultantSmiProfilesResponse.Exc != null)
            {
                OnFeedback(FeedbackEventType.Err, resultantSmiProfilesResponse.Exc.Message);
            }
            List<SmiProfile> smiReadResponse = null;
            if (resultantSmiProfilesResponse.RequestCompleted)
            {
                try { smiReadResponse = JsonConvert.DeserializeObject<List<SmiProfile>>(resultantSmiProfilesResponse.Content); }
                catch (JsonException ex) { OnFeedback(FeedbackEventType.Err, ex.Message); }
            }
            OnRequestComplete(resultantSmiProfilesResponse.StatusCode, smiReadResponse);
        }
    }
}
