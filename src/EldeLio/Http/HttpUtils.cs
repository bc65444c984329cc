/*
 * Posts through one shared HttpClient: a blocking JSON post whose outcome is stored in a
 * POSTRequestResults, and an asynchronous binary post that returns the response bytes. Each call
 * sets its own timeout with a cancellation token, since the shared client has none.
 */
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace EldeLio.Http
{
    public class POSTRequestResults
    {
        public Exception Exc { get; set; }
        public bool RequestCompleted { get; set; }
        public int StatusCode { get; set; } = -1;   // -1: no answer came
        public string Content { get; set; }
    }

    /// <summary>
    /// HTTP transport of the providers (JSON posts to the portal) and of the gateway upload (binary posts).
    /// HttpClient takes the standard proxy settings (http_proxy) from the environment.
    /// </summary>
    public static class HttpUtils
    {
        public const string SessionTokenHeader = "SessionToken";

        /// <summary>
        /// The infinite client timeout leaves each request's limit to its own
        /// CancellationTokenSource.
        /// </summary>
        private static readonly HttpClient Client = new HttpClient { Timeout = System.Threading.Timeout.InfiniteTimeSpan };

        public class PostResponse
        {
            public byte[] Response { get; set; }
        }

        /// <summary>
        /// Blocks until the answer arrives or timeoutSec runs out; any exception, a timeout
        /// included, is stored in Exc and StatusCode stays -1.
        /// </summary>
        public static POSTRequestResults ExecutePOSTRequestWithTimeout(string url, string postJson, string sessionToken, int timeoutSec)
        {
            var result = new POSTRequestResults();
            try
            {
                var request = new HttpRequestMessage(HttpMethod.Post, url)
                {
                    Content = new StringContent(postJson ?? "", Encoding.UTF8, "application/json")
                };
                // An empty or null token sends no session header.
                if (!string.IsNullOrEmpty(sessionToken))
                    request.Headers.Add(SessionTokenHeader, sessionToken);

                using (var cts = new System.Threading.CancellationTokenSource(TimeSpan.FromSeconds(timeoutSec)))
                using (var response = Client.SendAsync(request, cts.Token).GetAwaiter().GetResult())
                {
                    result.StatusCode = (int)response.StatusCode;
                    result.Content = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                    // A response with an empty body counts as not completed, whatever its status
                    // code.
                    result.RequestCompleted = !string.IsNullOrEmpty(result.Content);
                }
            }
            catch (Exception ex)
            {
                result.Exc = ex;
            }
            return result;
        }

        /// <summary>
        /// Gives null on a non-success status; a timeout or network failure is thrown to the caller
        /// as an exception.
        /// </summary>
        public static async Task<PostResponse> WebRequestPostAsync(string url, byte[] body, int timeoutSec)
        {
            using (var cts = new System.Threading.CancellationTokenSource(TimeSpan.FromSeconds(timeoutSec)))
            {
                var content = new ByteArrayContent(body);
                content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/octet-stream");
                using (var response = await Client.PostAsync(url, content, cts.Token))
                {
                    if (!response.IsSuccessStatusCode)
                        return null;
                    return new PostResponse { Response = await response.Content.ReadAsByteArrayAsync() };
                }
            }
        }
    }
}
