/*
 * Creates a sample temperature record through the portal on a thread-pool thread. The request is
 * serialized with a fixed date pattern and posted with the cached session token and the configured
 * timeout. The reply is deserialized into SPSampleTemperatureCreateResponse, referred to here by
 * the alias SampleTemperatureCreateResponse. Errors from the call or from parsing are raised as
 * Feedback, and RequestComplete fires last with the status code and the response or null.
 */
using System.Threading;
using EldeLio.Events;
using EldeLio.Http;
using EldeLio.Models.RptObjects;
using EldeLio.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using SampleTemperatureCreateResponse = EldeLio.Models.RptObjects.SPSampleTemperatureCreateResponse;

namespace EldeLio.Providers
{
    public class SampleTemperatureCreateProvider : ProviderBase<SampleTemperatureCreateResponse>
    {
        public void RunAsync(SPSampleTemperatureCreateRequest req)
        {
            ThreadPool.QueueUserWorkItem(a => PerformWork(req), null);
        }
        private void PerformWork(SPSampleTemperatureCreateRequest req)
        {
            // DateTime values are written as year-month-day, a literal T, then hours, minutes and
            // seconds on a 24-hour clock, with no fractional seconds or offset.
            var sd = JsonConvert.SerializeObject(req, new IsoDateTimeConverter { DateTimeFormat = "yyyy-MM-ddTHH:mm:ss" });

            var resultantSampleTemperatureCreateResponse = HttpUtils.ExecutePOSTRequestWithTimeout(PortalUrlBuilder.GetUrl(PortalUrlBuilder.PortalUrls.SampleTempCreate), sd, LibCache.SessionToken.ToString(), LibSettings.HttpTimeoutSec);
            if (resultantSampleTemperatureCreateResponse.Exc != null)
            {
                OnFeedback(FeedbackEventType.Err, resultantSampleTemperatureCreateResponse.Exc.Message);
            }
            SampleTemperatureCreateResponse sampleTemperatureCreateResponse = null;
            if (resultantSampleTemperatureCreateResponse.RequestCompleted)
            {
                try { sampleTemperatureCreateResponse = JsonConvert.DeserializeObject<SampleTemperatureCreateResponse>(resultantSampleTemperatureCreateResponse.Content); }
                catch (JsonException ex) { OnFeedback(FeedbackEventType.Err, ex.Message); }
            }
            OnRequestComplete(resultantSampleTemperatureCreateResponse.StatusCode, sampleTemperatureCreateResponse);
        }
    }
}
