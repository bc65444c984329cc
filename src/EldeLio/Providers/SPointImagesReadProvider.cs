/*
 * Reads SPoint images off the calling thread. RunAsync queues PerformWork on the thread pool and
 * returns at once. PerformWork POSTs the request as JSON with the session token and configured
 * timeout, then passes the status code and parsed response to OnRequestComplete.
 */
using System.Threading;
using EldeLio.Utils;
using EldeLio.Events;
using EldeLio.Http;
using EldeLio.Models.AdminObjects;
using Newtonsoft.Json;

namespace EldeLio.Providers
{
  public class SPointImagesReadProvider : ProviderBase<SPointImagesReadResponse>
  {
    public void RunAsync(SPointImagesReadRequest req)
    {
      // The request object is captured by the lambda, so changes the caller makes before the work
      // item runs are serialized too.
      ThreadPool.QueueUserWorkItem(a => PerformWork(req));
    }
    private void PerformWork(SPointImagesReadRequest req)
    {
      //  Serialize request into string
      string data = JsonConvert.SerializeObject(req);
      //  Execute HTTP POST Request
      POSTRequestResults rslt = HttpUtils.ExecutePOSTRequestWithTimeout(PortalUrlBuilder.GetUrl(PortalUrlBuilder.PortalUrls.SPointImagesRead), data, LibCache.SessionToken.ToString(), LibSettings.HttpTimeoutSec);
      //  perform feedback on an exception
      if (rslt.Exc != null) OnFeedback(FeedbackEventType.Err, rslt.Exc.Message);
      //  examine return data
      SPointImagesReadResponse r = null;
      // The body is parsed only when the request completed; after a transport failure or malformed
      // JSON, the result passes on as null following an error feedback.
      if (rslt.RequestCompleted)
      {
        //  Convert JSON back into Object
        try { r = JsonConvert.DeserializeObject<SPointImagesReadResponse>(rslt.Content); }
        catch (JsonException ex) { OnFeedback(FeedbackEventType.Err, ex.Message); }
      }
      //  Return data
      OnRequestComplete(rslt.StatusCode, r);
    }
  }
}
