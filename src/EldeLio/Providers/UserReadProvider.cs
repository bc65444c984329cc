/*
 * Reads one user by key in the background. RunAsync queues PerformWork, which POSTs an empty body
 * to the UserRead URL with the key appended and the session token and timeout attached. It parses
 * the reply as HBUser and passes it with the status code to OnRequestComplete.
 */
using System.Threading;
using EldeLio.Utils;
using EldeLio.Models.AdminObjects;
using EldeLio.Events;
using EldeLio.Http;
using Newtonsoft.Json;

namespace EldeLio.Providers
{
  public class UserReadProvider : ProviderBase<HBUser>
  {
    public void RunAsync(long userPKey)
    {
      ThreadPool.QueueUserWorkItem(a => PerformWork(userPKey));
    }

    private void PerformWork(long userPKey)
    {
      // No body is sent; the user key travels only as a suffix on the URL.
      string data = null;
      //  Execute HTTP POST Request
      POSTRequestResults rslt = HttpUtils.ExecutePOSTRequestWithTimeout(PortalUrlBuilder.GetUrl(PortalUrlBuilder.PortalUrls.UserRead) + userPKey.ToString(),
        data, LibCache.SessionToken.ToString(), LibSettings.HttpTimeoutSec);
      //  perform feedback on an exception
      if (rslt.Exc != null) OnFeedback(FeedbackEventType.Err, rslt.Exc.Message);
      //  Deserialize result into object
      HBUser r = null;
      // The user is parsed only when the request completed; otherwise r stays null for
      // OnRequestComplete.
      if (rslt != null && rslt.RequestCompleted)
      {
        //  Convert JSON back onto Object
        try { r = JsonConvert.DeserializeObject<HBUser>(rslt.Content); }
        catch (JsonException ex) { OnFeedback(FeedbackEventType.Err, ex.Message); }
      }
      //  Return data
      OnRequestComplete(rslt.StatusCode, r);
    }
  }
}
