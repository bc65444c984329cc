/*
 * Reads automated points for a Tdl request in the background. RunAsync queues PerformWork on the
 * thread pool and returns at once. PerformWork POSTs the request as JSON to the
 * TdlAutomatedSPointsRead URL with the session token and configured timeout, then hands the parsed
 * response and status code to OnRequestComplete.
 */
using System.Threading;
using EldeLio.Utils;
using EldeLio.Events;
using EldeLio.Http;
using Newtonsoft.Json;
using EldeLio.Models.AdminObjects;

namespace EldeLio.Providers
{
  public class TdlAutomatedSPointsReadProvider : ProviderBase<TdlAutomatedSPointsReadResponse>
  {
    public void RunAsync(TdlAutomatedSPointsReadRequest req)
    {
      ThreadPool.QueueUserWorkItem(a => PerformWork(req));
    }
    private void PerformWork(TdlAutomatedSPointsReadRequest req)
    {
      //  Serialize request into string
      string data = JsonConvert.SerializeObject(req);
      //  Execute HTTP POST Request
      POSTRequestResults rslt = HttpUtils.ExecutePOSTRequestWithTimeout(PortalUrlBuilder.GetUrl(PortalUrlBuilder.PortalUrls.TdlAutomatedSPointsRead), data, LibCache.SessionToken.ToString(), LibSettings.HttpTimeoutSec);
      //  perform feedback on an exception
      if (rslt.Exc != null) OnFeedback(FeedbackEventType.Err, rslt.Exc.Message);
      //  examine return data
      TdlAutomatedSPointsReadResponse r = null;
      // Only a completed request is parsed, and a JsonException becomes error feedback instead of
      // escaping the worker thread, leaving r null.
      if (rslt.RequestCompleted)
      {
        //  Convert JSON back into Object
        try { r = JsonConvert.DeserializeObject<TdlAutomatedSPointsReadResponse>(rslt.Content); }
        catch (JsonException ex) { OnFeedback(FeedbackEventType.Err, ex.Message); }
      }
      //  Return data
      OnRequestComplete(rslt.StatusCode, r);
    }
  }
}
