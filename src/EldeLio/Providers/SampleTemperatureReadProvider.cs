/*
 * Reads sample temperature data from the portal in the background. RunAsync queues PerformWork,
 * which serializes the request without the IsoDateTimeConverter pattern that the create provider
 * applies. The post carries the session token and the timeout. Exceptions and parse errors become
 * Feedback events, and RequestComplete reports the status code and the parsed
 * SPSampleTemperatureReadResponse or null.
 */
using System.Threading;
using EldeLio.Events;
using EldeLio.Http;
using EldeLio.Models.RptObjects;
using EldeLio.Utils;
using Newtonsoft.Json;
using SampleTemperatureReadResponse = EldeLio.Models.RptObjects.SPSampleTemperatureReadResponse;

namespace EldeLio.Providers
{
    public class SampleTemperatureReadProvider : ProviderBase<SampleTemperatureReadResponse>
    {
        public void RunAsync(SPSampleTemperatureReadRequest req)
        {
            ThreadPool.QueueUserWorkItem(a => PerformWork(req), null);
        }

        private void PerformWork(SPSampleTemperatureReadRequest req)
        {
            var sd = JsonConvert.SerializeObject(req);

            var resultantSampleTemperatureReadResponse = HttpUtils.ExecutePOSTRequestWithTimeout(PortalUrlBuilder.GetUrl(PortalUrlBuilder.PortalUrls.SampleTempRead), sd, LibCache.SessionToken.ToString(), LibSettings.HttpTimeoutSec);
            if (resultantSampleTemperatureReadResponse.Exc != null)
            {
                OnFeedback(FeedbackEventType.Err, resultantSampleTemperatureReadResponse.Exc.Message);
            }
            SampleTemperatureReadResponse sampleTemperatureReadResponse = null;
            if (resultantSampleTemperatureReadResponse.RequestCompleted)
            {
                try { sampleTemperatureReadResponse = JsonConvert.DeserializeObject<SampleTemperatureReadResponse>(resultantSampleTemperatureReadResponse.Content); }
                catch (JsonException ex) { OnFeedback(FeedbackEventType.Err, ex.Message); }
            }
            OnRequestComplete(resultantSampleTemperatureReadResponse.StatusCode, sampleTemperatureReadResponse);
        }
    }
}
