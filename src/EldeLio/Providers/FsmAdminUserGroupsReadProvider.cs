/*
 * Reads admin user groups through an asynchronous POST. RunAsync hands PerformWork to the thread
 * pool. PerformWork serializes the request with a fixed date format, sends it, and reports
 * exceptions or malformed JSON through OnFeedback. It finally gives the status code and the parsed
 * response, or null, to OnRequestComplete.
 */
using EldeLio.Events;
using EldeLio.Http;
using EldeLio.Models.FsmObjects;
using EldeLio.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Threading;

namespace EldeLio.Providers
{
    /// <summary>
    ///  provider for fetching admin user groups
    /// </summary>
    public class FsmAdminUserGroupsReadProvider : ProviderBase<FsmAdminUserGroupReadResponse>
    {
        public void RunAsync(FsmAdminUserGroupReadRequest req)
        {
            ThreadPool.QueueUserWorkItem(a => PerformWork(req));
        }

        private void PerformWork(FsmAdminUserGroupReadRequest req)
        {
            // The fixed date format writes no fractional seconds or offset, so 08:00:00.500 is
            // sent as 08:00:00.
            string requestString = JsonConvert.SerializeObject(req, new IsoDateTimeConverter() { DateTimeFormat = "yyyy-MM-ddTHH:mm:ss" });
            POSTRequestResults results = HttpUtils.ExecutePOSTRequestWithTimeout(PortalUrlBuilder.GetUrl(PortalUrlBuilder.PortalUrls.FsmAdminUserGroupsRead), requestString, LibCache.SessionToken.ToString(), LibSettings.HttpTimeoutSec);
            if (results.Exc != null)
            {
                OnFeedback(FeedbackEventType.Err, results.Exc.Message);
            }
            FsmAdminUserGroupReadResponse respData = null;
            if (results.RequestCompleted)
            {
                // The reply is parsed with default settings, not with the converter used for the
                // request.
                try { respData = JsonConvert.DeserializeObject<FsmAdminUserGroupReadResponse>(results.Content); }
                catch (JsonException ex) { OnFeedback(FeedbackEventType.Err, ex.Message); }
            }
            OnRequestComplete(results.StatusCode, respData);
        }
    }
}
