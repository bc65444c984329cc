/*
 * Reads the data ranges described by a request. PerformWork runs on the thread pool after RunAsync
 * queues it. It POSTs the request with a fixed date format, reports errors through OnFeedback, and
 * delivers the status code and the parsed response, or null, through OnRequestComplete.
 */
using EldeLio.Events;
using EldeLio.Http;
using EldeLio.Models.AdminObjects;
using EldeLio.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Threading;


namespace EldeLio.Providers
{
    /// <summary>
    /// Provides list of data ranges assigned to an user group of an entity for rules engine
    /// </summary>
    public class DataRangesProvider : ProviderBase<DataRangesReadResponse>
    {
        public void RunAsync(DataRangesReadRequest req)
        {
            ThreadPool.QueueUserWorkItem(a => PerformWork(req));
        }
        private void PerformWork(DataRangesReadRequest req)
        {
            // Dates are written as yyyy-MM-ddTHH:mm:ss, with no fractional seconds or offset, so a
            // time of 14:05:09.250 is sent as 14:05:09. The reply is parsed without this
            // converter.
            string requestString = JsonConvert.SerializeObject(req, new IsoDateTimeConverter() { DateTimeFormat = "yyyy-MM-ddTHH:mm:ss" });
            POSTRequestResults results = HttpUtils.ExecutePOSTRequestWithTimeout(PortalUrlBuilder.GetUrl(PortalUrlBuilder.PortalUrls.DataRangesRead), requestString, LibCache.SessionToken.ToString(), LibSettings.HttpTimeoutSec);
            if (results.Exc != null)
            {
                OnFeedback(FeedbackEventType.Err, results.Exc.Message);
            }
            DataRangesReadResponse respData = null;
            if (results.RequestCompleted)
            {
                try { respData = JsonConvert.DeserializeObject<DataRangesReadResponse>(results.Content); }
                catch (JsonException ex) { OnFeedback(FeedbackEventType.Err, ex.Message); }
            }
            OnRequestComplete(results.StatusCode, respData);
        }
    }
}
