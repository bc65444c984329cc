/*
 * Requests temperature graph data in the background. RunAsync queues PerformWork on the thread
 * pool, and PerformWork POSTs the TempGraphRequestData as JSON to the TempGraph URL with the
 * session token and configured timeout. The parsed TempGraphResponseData and status code are then
 * passed to OnRequestComplete.
 */
using System.Threading;
using EldeLio.Utils;
using EldeLio.Events;
using EldeLio.Http;
using Newtonsoft.Json;
using EldeLio.Models.RptObjects;

namespace EldeLio.Providers
{
  public class TempGraphProvider : ProviderBase<TempGraphResponseData>
  {
    public void RunAsync(TempGraphRequestData req)
    {
      ThreadPool.QueueUserWorkItem(a => PerformWork(req));
    }
    private void PerformWork(TempGraphRequestData req)
    {
      //  Serialize request into string
      string data = JsonConvert.SerializeObject(req);
      //  Execute HTTP POST Request
      POSTRequestResults rslt = HttpUtils.ExecutePOSTRequestWithTimeout(PortalUrlBuilder.GetUrl(PortalUrlBuilder.PortalUrls.TempGraph), data, LibCache.SessionToken.ToString(), LibSettings.HttpTimeoutSec);
      //  perform feedback on an exception
      if (rslt.Exc != null) OnFeedback(FeedbackEventType.Err, rslt.Exc.Message);
      //  examine return data
      TempGraphResponseData r = null;
      // The body is parsed only for a completed request; a bad body raises error feedback and
      // leaves r null.
      if (rslt.RequestCompleted)
      {
        //  Convert JSON back into Object
        try { r = JsonConvert.DeserializeObject<TempGraphResponseData>(rslt.Content); }
        catch (JsonException ex) { OnFeedback(FeedbackEventType.Err, ex.Message); }
      }
      //  Return data
      OnRequestComplete(rslt.StatusCode, r);
    }
  }
}
