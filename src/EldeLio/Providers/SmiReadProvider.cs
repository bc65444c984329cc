/*
 * Reads a single Smi from the portal in the background and reports the result through
 * RequestComplete. PerformWork posts the serialized SmiReadRequestData with the session token and
 * timeout, and raises Feedback for a transport exception. A parse failure is caught for any
 * exception type and written to the console rather than raised as Feedback. Subscribers then see
 * only a null result alongside the status code.
 */
using System.Threading;
using EldeLio.Events;
using EldeLio.Http;
using EldeLio.Models.RptObjects;
using EldeLio.Utils;
using Newtonsoft.Json;
using System;
using SmiReadResponse = EldeLio.Models.RptObjects.SmiReadResponseData;

namespace EldeLio.Providers
{
    public class SmiReadProvider : ProviderBase<SmiReadResponse>
    {
        public void RunAsync(SmiReadRequestData req)
        {
            ThreadPool.QueueUserWorkItem(a => PerformWork(req), null);
        }
        private void PerformWork(SmiReadRequestData req)
        {
            var sd = JsonConvert.SerializeObject(req);
            var resultantGetTripResponse = HttpUtils.ExecutePOSTRequestWithTimeout(PortalUrlBuilder.GetUrl(PortalUrlBuilder.PortalUrls.SmiRead), sd, LibCache.SessionToken.ToString(), LibSettings.HttpTimeoutSec);
            if (resultantGetTripResponse.Exc != null)
            {
                OnFeedback(FeedbackEventType.Err, resultantGetTripResponse.Exc.Message);
            }
            SmiReadResponse smiReadResponse = null;
            if (resultantGetTripResponse.RequestCompleted)
            {
                try
                {
                    smiReadResponse = JsonConvert.DeserializeObject<SmiReadResponse>(resultantGetTripResponse.Content);
                }
                catch (Exception ex)
                {
                  Console.WriteLine(ex.Message); 
                }

            }
            OnRequestComplete(resultantGetTripResponse.StatusCode, smiReadResponse);
        }
    }
}
