/*
 * Sends SPointsUpdateRequestData in the background. RunAsync queues PerformWork on the thread
 * pool, and PerformWork POSTs the request as JSON to the SPointsUpdate URL with the session token
 * and timeout. The parsed response and status code then go to OnRequestComplete.
 */
using System.Threading;
using EldeLio.Utils;
using EldeLio.Events;
using EldeLio.Http;
using EldeLio.Models.AdminObjects;
using Newtonsoft.Json;

namespace EldeLio.Providers
{
  public class SPointsUpdateProvider : ProviderBase<SPointsUpdateResponseData>
  {
    public void RunAsync(SPointsUpdateRequestData req)
    {
      ThreadPool.QueueUserWorkItem(a => PerformWork(req));
    }
    private void PerformWork(SPointsUpdateRequestData req)
    {
      //  Serialize request into string
      string data = JsonConvert.SerializeObject(req);
      //  Execute HTTP POST Request
      POSTRequestResults rslt = HttpUtils.ExecutePOSTRequestWithTimeout(PortalUrlBuilder.GetUrl(PortalUrlBuilder.PortalUrls.SPointsUpdate), data, LibCache.SessionToken.ToString(), LibSettings.HttpTimeoutSec);
      //  perform feedback on an exception
      if (rslt.Exc != null) OnFeedback(FeedbackEventType.Err, rslt.Exc.Message);
      //  examine return data
      SPointsUpdateResponseData r = null;
      // Parsing happens only for a completed request, so a null result can arrive alongside any
      // status code the call reported.
      if (rslt.RequestCompleted)
      {
        //  Convert JSON back into Object
        try { r = JsonConvert.DeserializeObject<SPointsUpdateResponseData>(rslt.Content); }
        catch (JsonException ex) { OnFeedback(FeedbackEventType.Err, ex.Message); }
      }
      //  Return data
      OnRequestComplete(rslt.StatusCode, r);
    }
  }
}
