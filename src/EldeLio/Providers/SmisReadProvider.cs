/*
 * Reads a set of Smis from the portal in the background. PerformWork serializes
 * SmisReadRequestData, posts it with the session token and timeout, and parses a completed reply
 * into SmisReadResponseData. Errors are raised as Feedback, and then RequestComplete carries the
 * status code and the data or null.
 */
using System.Threading;
using EldeLio.Events;
using EldeLio.Http;
using EldeLio.Models.RptObjects;
using EldeLio.Utils;
using Newtonsoft.Json;

namespace EldeLio.Providers
{
	public class SmisReadProvider : ProviderBase<SmisReadResponseData>
	{
		public void RunAsync(SmisReadRequestData req)
		{
			ThreadPool.QueueUserWorkItem(a => PerformWork(req), null);
		}
		private void PerformWork(SmisReadRequestData req)
		{
			var sd = JsonConvert.SerializeObject(req);

			var resultantSmisReadResponse = HttpUtils.ExecutePOSTRequestWithTimeout(PortalUrlBuilder.GetUrl(PortalUrlBuilder.PortalUrls.SmisRead), sd, LibCache.SessionToken.ToString(), LibSettings.HttpTimeoutSec);
			if (resultantSmisReadResponse.Exc != null)
			{
				OnFeedback(FeedbackEventType.Err, resultantSmisReadResponse.Exc.Message);
			}
			SmisReadResponseData smisReadResponse = null;
			if (resultantSmisReadResponse.RequestCompleted)
			{
				try { smisReadResponse = JsonConvert.DeserializeObject<SmisReadResponseData>(resultantSmisReadResponse.Content); }
				catch (JsonException ex) { OnFeedback(FeedbackEventType.Err, ex.Message); }
			}
			OnRequestComplete(resultantSmisReadResponse.StatusCode, smisReadResponse);
		}
	}
}
