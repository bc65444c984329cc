/*
 * Requests status data for an organization on a background thread. RunAsync takes the organization
 * identifier. PerformWork wraps that identifier in an OrgStatusRequestData as OrgID, serializes it
 * and posts it with the session token and timeout. A transport exception is reported through
 * Feedback. When the request completed, the body is deserialized, and RequestComplete then carries
 * the status code and the parsed OrgStatusResponseData or null.
 */
using System.Threading;
using EldeLio.Events;
using EldeLio.Http;
using EldeLio.Models.RptObjects;
using EldeLio.Utils;
using Newtonsoft.Json;

namespace EldeLio.Providers
{
    public class OrgStatusProvider : ProviderBase<OrgStatusResponseData>
    {
        public void RunAsync(long topContainer)
        {
            ThreadPool.QueueUserWorkItem(a => PerformWork(topContainer), null);
        }

        private void PerformWork(long topContainer)
        {
            var sd = JsonConvert.SerializeObject(
                new OrgStatusRequestData
                {
                    OrgID = topContainer
                });

            var resultantOrgStatusResponse = HttpUtils.ExecutePOSTRequestWithTimeout(PortalUrlBuilder.GetUrl(PortalUrlBuilder.PortalUrls.OrgStatus), sd, LibCache.SessionToken.ToString(), LibSettings.HttpTimeoutSec);
            if (resultantOrgStatusResponse.Exc != null)
            {
                OnFeedback(FeedbackEventType.Err, resultantOrgStatusResponse.Exc.Message);
            }
            OrgStatusResponseData orgStatusResponse = null;
            if (resultantOrgStatusResponse.RequestCompleted && resultantOrgStatusResponse != null)
            {
                try { orgStatusResponse = JsonConvert.DeserializeObject<OrgStatusResponseData>(resultantOrgStatusResponse.Content); }
                catch (JsonException ex) { OnFeedback(FeedbackEventType.Err, ex.Message); }
            }
            OnRequestComplete(resultantOrgStatusResponse.StatusCode, orgStatusResponse);
        }
    }
}
