/*
 * Reads the state of one point by id off the calling thread. PerformWork POSTs with no body to the
 * SPointState URL with the id appended, parses the reply as SPointState, and passes it with the
 * status code to OnRequestComplete.
 */
using System.Threading;
using EldeLio.Utils;
using EldeLio.Events;
using EldeLio.Http;
using EldeLio.Models.RptObjects;
using Newtonsoft.Json;

namespace EldeLio.Providers
{
  public class SPointStateProvider : ProviderBase<SPointState>
  {
    public void RunAsync(long id)
    {
      ThreadPool.QueueUserWorkItem(a => PerformWork(id));
    }
    private void PerformWork(long id)
    {
      // A null body is sent; the id travels only as a URL suffix, so id 42 adds "42" to the end of
      // the base URL.
      string data = null;
      //  Execute HTTP POST Request
      POSTRequestResults rslt = HttpUtils.ExecutePOSTRequestWithTimeout(PortalUrlBuilder.GetUrl(PortalUrlBuilder.PortalUrls.SPointState) + id.ToString(),
        data, LibCache.SessionToken.ToString(), LibSettings.HttpTimeoutSec);
      //  perform feedback on an exception
      if (rslt.Exc != null) OnFeedback(FeedbackEventType.Err, rslt.Exc.Message);
      //  examine return data
      SPointState r = null;
      if (rslt.RequestCompleted)
      {
        //  Convert JSON back into Object
        try { r = JsonConvert.DeserializeObject<SPointState>(rslt.Content); }
        catch (JsonException ex) { OnFeedback(FeedbackEventType.Err, ex.Message); }
      }
      //  Return data
      OnRequestComplete(rslt.StatusCode, r);
    }
  }
}
