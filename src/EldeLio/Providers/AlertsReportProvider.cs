/*
 * Reads a list of alerts that match a filter. RunAsync hands the work to the thread pool.
 * PerformWork POSTs the serialized filter, reports any exception or parse error through
 * OnFeedback, and passes the status code with the alert list, or null, to OnRequestComplete.
 */
using EldeLio.Events;
using EldeLio.Http;
using EldeLio.Models.RptObjects;
using EldeLio.Utils;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Threading;


namespace EldeLio.Providers
{
    /// <summary>
    /// Provides list of alerts list in portal
    /// </summary>
    public class AlertsReportProvider : ProviderBase<List<Alert>>
    {
        public void RunAsync(AlertsFilter req)
        {
            ThreadPool.QueueUserWorkItem(a => PerformWork(req));
        }
        private void PerformWork(AlertsFilter req)
        {
            // The filter object is the whole request body; no extra fields are added.
            string requestString = JsonConvert.SerializeObject(req);
            POSTRequestResults results = HttpUtils.ExecutePOSTRequestWithTimeout(PortalUrlBuilder.GetUrl(PortalUrlBuilder.PortalUrls.AlertsReportRead), requestString, LibCache.SessionToken.ToString(), LibSettings.HttpTimeoutSec);
            if (results.Exc != null)
            {
                OnFeedback(FeedbackEventType.Err, results.Exc.Message);
            }
            List<Alert> respData = null;
            if (results.RequestCompleted)
            {
                try { respData = JsonConvert.DeserializeObject<List<Alert>>(results.Content); }
                catch (JsonException ex) { OnFeedback(FeedbackEventType.Err, ex.Message); }
            }
            // This runs on the pool thread, not on the thread that called RunAsync.
            OnRequestComplete(results.StatusCode, respData);
        }
    }
}
