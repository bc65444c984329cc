/*
 * Logs a user in against the portal on a thread-pool thread and stores the returned session token
 * for later calls. The credentials and the configured session lifetime are posted as JSON without
 * a session token. If the reply parses, its token is written to LibCache.SessionToken, which the
 * other providers read when they build their requests, so login has to finish before they run.
 * RequestComplete then reports the status code and the parsed data or null.
 */
using System.Threading;
using EldeLio.Events;
using EldeLio.Http;
using EldeLio.Models.AdminObjects;
using EldeLio.Utils;
using Newtonsoft.Json;

namespace EldeLio.Providers
{
    public class LoginUserProvider : ProviderBase<LoginUserResponseData>
    {
        public void RunAsync(string userName, string password)
        {
            ThreadPool.QueueUserWorkItem(a => PerformWork(userName, password), null);
        }

        private void PerformWork(string userName, string password)
        {
            var sd = JsonConvert.SerializeObject(new LoginUserRequestData
            {
                UserName = userName,
                Password = password,
                ExpirationMins = LibSettings.SessionExpirationMins
            });

            var resultantLoginUserResponse = HttpUtils.ExecutePOSTRequestWithTimeout(PortalUrlBuilder.GetUrl(PortalUrlBuilder.PortalUrls.LoginUser), sd, null, LibSettings.HttpTimeoutSec);

            if (resultantLoginUserResponse.Exc != null)
            {
                OnFeedback(FeedbackEventType.Err, resultantLoginUserResponse.Exc.Message);
            }
            LoginUserResponseData loginUserResponseData = null;
            if (resultantLoginUserResponse.RequestCompleted)
            {
                try { loginUserResponseData = JsonConvert.DeserializeObject<LoginUserResponseData>(resultantLoginUserResponse.Content); }
                catch (JsonException ex) { OnFeedback(FeedbackEventType.Err, ex.Message); }
                if (loginUserResponseData != null)
                {
                    // Only a parsed reply replaces the cached token; a failed or unparsable login
                    // leaves the previous value in place.
                    LibCache.SessionToken = loginUserResponseData.SessionToken;
                }
            }
            OnRequestComplete(resultantLoginUserResponse.StatusCode, loginUserResponseData);
        }
    }
}
