/*
 * Reads Tdl temperature log data in the background. RunAsync queues PerformWork, which serializes
 * the request with a fixed date format and POSTs it to the TdlLogRead URL with the session token
 * and timeout. It then passes the parsed TdlLogReadResponseData and status code to
 * OnRequestComplete.
 */
using System.Threading;
using EldeLio.Utils;
using EldeLio.Events;
using EldeLio.Http;
using Newtonsoft.Json;
using EldeLio.Models.Tdl;
using Newtonsoft.Json.Converters;

namespace EldeLio.Providers
{
  public class TdlTempLogReadProvider : ProviderBase<TdlLogReadResponseData>
  {
    public void RunAsync(TdlLogReadRequestData req)
    {
      ThreadPool.QueueUserWorkItem(a => PerformWork(req));
    }
    /// <summary>
    /// Dates go out as yyyy-MM-ddTHH:mm:ss, dropping fractional seconds and any offset, so
    /// 12:00:02.750 is sent as T12:00:02. The response is read back with default settings.
    /// </summary>
    private void PerformWork(TdlLogReadRequestData req)
    {
      //  Serialize request into string
      string data = JsonConvert.SerializeObject(req, new Newtonsoft.Json.JsonConverter[] { new IsoDateTimeConverter() { DateTimeFormat = "yyyy-MM-ddTHH:mm:ss" } });

      //  Execute HTTP POST Request
      POSTRequestResults rslt = HttpUtils.ExecutePOSTRequestWithTimeout(PortalUrlBuilder.GetUrl(PortalUrlBuilder.PortalUrls.TdlLogRead),
        data, LibCache.SessionToken.ToString(), LibSettings.HttpTimeoutSec);
      //  perform feedback on an exception
      if (rslt.Exc != null) OnFeedback(FeedbackEventType.Err, rslt.Exc.Message);
      //  examine return data
      TdlLogReadResponseData r = null;
      // A transport exception and a JSON error each raise their own error feedback, and both leave
      // the result null.
      if (rslt.RequestCompleted)
      {
        //  Convert JSON back into Object
        try { r = JsonConvert.DeserializeObject<TdlLogReadResponseData>(rslt.Content); }
        catch (JsonException ex) { OnFeedback(FeedbackEventType.Err, ex.Message); }
      }
      //  Return data
      OnRequestComplete(rslt.StatusCode, r);
    }
  }
}
