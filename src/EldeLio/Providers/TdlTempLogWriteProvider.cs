/*
 * Writes Tdl temperature log data in the background. RunAsync queues PerformWork, which serializes
 * the request with a fixed date format and POSTs it to the TdlLogWrite URL with the session token
 * and timeout. It then passes the parsed TdlLogWriteResponseData and status code to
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
  public class TdlTempLogWriteProvider : ProviderBase<TdlLogWriteResponseData>
  {
    public void RunAsync(TdlLogWriteRequestData req)
    {
      ThreadPool.QueueUserWorkItem(a => PerformWork(req));
    }
    /// <summary>
    /// Dates go out as yyyy-MM-ddTHH:mm:ss with no fractional seconds or offset, so 08:15:30.999 is
    /// sent as T08:15:30. The reply is parsed with default settings.
    /// </summary>
    private void PerformWork(TdlLogWriteRequestData req)
    {
      //  Serialize request into string
      string data = JsonConvert.SerializeObject(req, new Newtonsoft.Json.JsonConverter[] { new IsoDateTimeConverter() { DateTimeFormat = "yyyy-MM-ddTHH:mm:ss" } });

      //  Execute HTTP POST Request
      POSTRequestResults rslt = HttpUtils.ExecutePOSTRequestWithTimeout(PortalUrlBuilder.GetUrl(PortalUrlBuilder.PortalUrls.TdlLogWrite),
        data, LibCache.SessionToken.ToString(), LibSettings.HttpTimeoutSec);
      //  perform feedback on an exception
      if (rslt.Exc != null) OnFeedback(FeedbackEventType.Err, rslt.Exc.Message);
      //  examine return data
      TdlLogWriteResponseData r = null;
      // The result is parsed only when the request completed; a null result after error feedback
      // signals failure to OnRequestComplete.
      if (rslt.RequestCompleted)
      {
        //  Convert JSON back into Object
        try { r = JsonConvert.DeserializeObject<TdlLogWriteResponseData>(rslt.Content); }
        catch (JsonException ex) { OnFeedback(FeedbackEventType.Err, ex.Message); }
      }
      //  Return data
      OnRequestComplete(rslt.StatusCode, r);
    }
  }
}
