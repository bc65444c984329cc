/*
 * Sends an SPoint for update in the background. RunAsync queues PerformWork, which serializes the
 * whole SPoint object as the POST body and attaches the session token and timeout. It then reports
 * the parsed SPointUpdateResponseData and the status code through OnRequestComplete.
 */
using System.Threading;
using EldeLio.Utils;
using EldeLio.Events;
using EldeLio.Http;
using Newtonsoft.Json;
using EldeLio.Models.AdminObjects;

namespace EldeLio.Providers
{
  public class SPointUpdateProvider : ProviderBase<SPointUpdateResponseData>
  {
    public void RunAsync(SPoint sp)
    {
      ThreadPool.QueueUserWorkItem(a => PerformWork(sp));
    }
    private void PerformWork(SPoint sp)
    {
      //  Serialize request into string
      string data = JsonConvert.SerializeObject(sp);
      //  Execute HTTP POST Request
      POSTRequestResults rslt = HttpUtils.ExecutePOSTRequestWithTimeout(PortalUrlBuilder.GetUrl(PortalUrlBuilder.PortalUrls.SPointUpdate),
        data, LibCache.SessionToken.ToString(), LibSettings.HttpTimeoutSec);
      //  perform feedback on an exception
      if (rslt.Exc != null) OnFeedback(FeedbackEventType.Err, rslt.Exc.Message);
      //  examine return data
      SPointUpdateResponseData r = null;
      // Error feedback is raised for a transport exception and again for bad JSON, yet
      // OnRequestComplete still runs, with a null result.
      if (rslt.RequestCompleted)
      {
        //  Convert JSON back into Object
        try { r = JsonConvert.DeserializeObject<SPointUpdateResponseData>(rslt.Content); }
        catch (JsonException ex) { OnFeedback(FeedbackEventType.Err, ex.Message); }
      }
      //  Return data
      OnRequestComplete(rslt.StatusCode, r);
    }
  }
}
