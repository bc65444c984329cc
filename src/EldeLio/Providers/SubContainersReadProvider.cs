/*
 * Reads the sub-containers of a given top container key in the background. PerformWork POSTs an
 * empty body to the SubContainersRead URL with the key appended, parses the reply as a list of
 * HBContainer, and passes it with the status code to OnRequestComplete.
 */
using System.Collections.Generic;
using System.Threading;
using EldeLio.Utils;
using EldeLio.Events;
using EldeLio.Http;
using EldeLio.Models.AdminObjects;
using Newtonsoft.Json;

namespace EldeLio.Providers
{
  public class SubContainersReadProvider : ProviderBase<List<HBContainer>>
  {
    public void RunAsync(long topContainer)
    {
      ThreadPool.QueueUserWorkItem(a => PerformWork(topContainer));
    }
    private void PerformWork(long topContainer)
    {
      // No body is sent; the container key is carried only as a suffix on the URL.
      string data = null;
      //  Execute HTTP POST Request
      POSTRequestResults rslt = HttpUtils.ExecutePOSTRequestWithTimeout(PortalUrlBuilder.GetUrl(PortalUrlBuilder.PortalUrls.SubContainersRead) + topContainer.ToString(),
        data, LibCache.SessionToken.ToString(), LibSettings.HttpTimeoutSec);
      //  perform feedback on an exception
      if (rslt.Exc != null) OnFeedback(FeedbackEventType.Err, rslt.Exc.Message);
      //  examine return data
      List<HBContainer> r = null;
      // An empty JSON array yields an empty list, while a request that did not complete or a
      // malformed reply yields null.
      if (rslt.RequestCompleted)
      {
        //  Convert JSON back into Object
        try { r = JsonConvert.DeserializeObject<List<HBContainer>>(rslt.Content); }
        catch (JsonException ex) { OnFeedback(FeedbackEventType.Err, ex.Message); }
      }
      //  Return data
      OnRequestComplete(rslt.StatusCode, r);
    }
  }
}
