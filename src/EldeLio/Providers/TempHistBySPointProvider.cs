/*
 * Reads the temperature history of one point between two dates in the background. PerformWork
 * builds a TempHistBySPointRequestData from the id and dates, POSTs it with the session token and
 * timeout, parses the reply as a list of SPTemperature, and passes it with the status code to
 * OnRequestComplete.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using EldeLio.Utils;
using EldeLio.Events;
using EldeLio.Http;
using EldeLio.Models.RptObjects;
using Newtonsoft.Json;

namespace EldeLio.Providers
{
  public class TempHistBySPointProvider : ProviderBase<List<SPTemperature>>
  {
    public void RunAsync(long spId, DateTime sDate, DateTime eDate)
    {
      ThreadPool.QueueUserWorkItem(a => PerformWork(spId, sDate, eDate));
    }
    /// <summary>
    /// The point id is sent twice, as SPid inside the JSON body and appended to the URL. The start
    /// and end dates use Json.NET's default date format.
    /// </summary>
    private void PerformWork(long spId, DateTime sDate, DateTime eDate)
    {
      //  Serialize request into string
      string data = JsonConvert.SerializeObject(new TempHistBySPointRequestData() { SPid = spId, StartDate = sDate, EndDate = eDate });
      //  Execute HTTP POST Request
      POSTRequestResults rslt = HttpUtils.ExecutePOSTRequestWithTimeout(PortalUrlBuilder.GetUrl(PortalUrlBuilder.PortalUrls.TempHistBySPoint) + spId.ToString(), data, LibCache.SessionToken.ToString(), LibSettings.HttpTimeoutSec);
      //  perform feedback on an exception
      if (rslt.Exc != null) OnFeedback(FeedbackEventType.Err, rslt.Exc.Message);
      //  examine return data
      List<SPTemperature> r = null;
      // An empty JSON array gives an empty list, while a request that did not complete or a
      // malformed reply gives null.
      if (rslt.RequestCompleted)
      {
        //  Convert JSON back into Object
        try { r = JsonConvert.DeserializeObject<List<SPTemperature>>(rslt.Content); }
        catch (JsonException ex) { OnFeedback(FeedbackEventType.Err, ex.Message); }
      }
      //  Return data
      OnRequestComplete(rslt.StatusCode, r);
    }
  }
}
