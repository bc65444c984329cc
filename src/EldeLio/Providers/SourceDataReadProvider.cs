/*
 * Reads source data from the portal on a thread-pool thread. The SourceDataRequest is serialized
 * and posted with the cached session token and the configured timeout. The URL comes from GetUrl,
 * which the static using of PortalUrlBuilder brings in unqualified. Transport and JSON errors
 * become Feedback events. RequestComplete reports the status code with the parsed
 * SourceDataResponse, or null when the request did not complete or the body failed to parse.
 */
using System.Threading;
using EldeLio.Events;
using EldeLio.Http;
using EldeLio.Models.SrcObjects;
using EldeLio.Utils;
using Newtonsoft.Json;
using static EldeLio.Utils.PortalUrlBuilder;

namespace EldeLio.Providers
{
    public class SourceDataReadProvider : ProviderBase<SourceDataResponse>
    {
       public void RunAsync(SourceDataRequest req)
        {
            ThreadPool.QueueUserWorkItem(a => PerformWork(req), null);
        }

        private void PerformWork(SourceDataRequest req)
        {
            var sd = JsonConvert.SerializeObject(req);

            var resultantSourceDataResponse = HttpUtils.ExecutePOSTRequestWithTimeout(GetUrl(PortalUrls.SourceDataRead), sd, LibCache.SessionToken.ToString(), LibSettings.HttpTimeoutSec);
            if (resultantSourceDataResponse.Exc != null)
            {
                OnFeedback(FeedbackEventType.Err, resultantSourceDataResponse.Exc.Message);
            }
            SourceDataResponse sourceDataResponse = null;
            if (resultantSourceDataResponse.RequestCompleted)
            {
                try { sourceDataResponse = JsonConvert.DeserializeObject<SourceDataResponse>(resultantSourceDataResponse.Content); }
                catch (JsonException ex) { OnFeedback(FeedbackEventType.Err, ex.Message); }
            }
            OnRequestComplete(resultantSourceDataResponse.StatusCode, sourceDataResponse);
        }
    }
}
