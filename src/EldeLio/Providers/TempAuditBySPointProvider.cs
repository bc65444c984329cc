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
  /// <summary>
  /// Returns temperature audits for a set of sensor point keys at a requested date.
  /// </summary>
  public class TempAuditBySPointProvider : ProviderBase<List<SPTemperature>>
  {
    //  request lists the SPPkey arguments as a list of longs (rather than comma-delimited string)
    public void RunAsync(DateTime reqDdate, List<long> spPKeyList, int maxHours = 0)
    {
      // The list is serialized on the pool thread, so it should not be changed until completion.
      ThreadPool.QueueUserWorkItem(a => PerformWork(reqDdate, spPKeyList, maxHours));
    }
    /// <summary>
    /// maxHours defaults to 0 and is always sent; its meaning there rests with the portal.
    /// </summary>
    private void PerformWork(DateTime reqDdate, List<long> spPKeyList, int maxHours)
    {
      //  Serialize request into string
      string data = JsonConvert.SerializeObject(new TempAuditBySPointRequestData() { SPPkeyList = spPKeyList, ReqDate = reqDdate, MaxHours = maxHours });
      //  Execute HTTP POST Request
      POSTRequestResults rslt = HttpUtils.ExecutePOSTRequestWithTimeout(PortalUrlBuilder.GetUrl(PortalUrlBuilder.PortalUrls.TempAuditBySPoint), data, LibCache.SessionToken.ToString(), LibSettings.HttpTimeoutSec);
      //  perform feedback on an exception
      if (rslt.Exc != null) OnFeedback(FeedbackEventType.Err, rslt.Exc.Message);
      //  examine return data
      List<SPTemperature> r = null;
      // A null list means no completed response, which is not the same as an empty list from the
      // portal.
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
