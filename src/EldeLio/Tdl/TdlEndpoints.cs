/*
 * Signs in to a remote log service over HTTP, downloads a per-location configuration, builds the
 * pending temperature log from it and uploads finished manual and automatic logs. Sign-on takes
 * two steps. Step 1 posts credentials and collects a JSESSIONID and a JSESSIONIDSSO cookie. Step 2
 * sends only the SSO cookie, reads a user id and receives a second JSESSIONID. Config download and
 * both uploads send that second JSESSIONID with the SSO value, so the steps must run in that order
 * on the same TdlLogConnState, which carries credentials, environment, session ids and user id
 * between calls. Outcomes come back as result enums, and diagnostics leave through the Feedback
 * event only when Verbose is set.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using EldeLio.Events;
using EldeLio.Models;
using EldeLio.Models.Tdl;
using EldeLio.Utils;
using Newtonsoft.Json;

namespace EldeLio.Tdl
{
    /// <summary>
    /// Keeps no session data of its own: every call reads and writes the TdlLogConnState it is
    /// given, so the only state shared across calls is Verbose and the Feedback subscribers.
    /// </summary>
    public class TdlEndpoints
    {
        /// <summary>
        /// Gates every ShowFeedback call; while false the Feedback event is never raised.
        /// </summary>
        public bool Verbose = false;

        /// <summary>
        /// Used to build outgoing Cookie headers and as log labels. The sign-on steps parse
        /// Set-Cookie with the literal "JSESSIONID=" prefix, whose '=' keeps it from matching the
        /// "JSESSIONIDSSO=" entry.
        /// </summary>
        private const string SessionIdKey = "JSESSIONID";
        private const string SessionIdSsoKey = "JSESSIONIDSSO";

        /// <summary>
        /// Runs both sign-on steps against the caller's state. Step 2 runs only after step 1
        /// returns Success, so the result is Success or the first failing step's code. Any
        /// exception that escapes the steps becomes FailUnknownError.
        /// </summary>
        public TdlLogReadResponseData.TdlLogReadResult LoginUser(TdlLogReadRequestData req, TdlLogConnState state)
        {
            ShowFeedback("LoginUser");
            var result = TdlLogReadResponseData.TdlLogReadResult.FailUnknownError;

            try
            {
                result = TdlLoginStep1(req, state);

                if (result == TdlLogReadResponseData.TdlLogReadResult.Success)
                {
                    result = TdlLoginStep2(state);
                }
            }
            catch (Exception ex)
            {
                ShowFeedback(ex.Message);
                result = TdlLogReadResponseData.TdlLogReadResult.FailUnknownError;
            }

            return result;
        }

        /// <summary>
        /// Chains step 1, step 2, config download, JSON parsing and GetPendingLog on the State of a
        /// new response. Each stage runs only if the previous one set Success, so resp.Result holds
        /// the first failure.
        /// </summary>
        public TdlLogReadResponseData RequestTemperatureLog(TdlLogReadRequestData req, List<string> automatedSPoints)
        {
            ShowFeedback("RequestTemperatureLog");
            var resp = new TdlLogReadResponseData();

            try
            {
                resp.Result = TdlLoginStep1(req, resp.State);

                if (resp.Result == TdlLogReadResponseData.TdlLogReadResult.Success)
                {
                    resp.Result = TdlLoginStep2(resp.State);

                    if (resp.Result == TdlLogReadResponseData.TdlLogReadResult.Success)
                    {
                        string configAsJsonText;
                        resp.Result = RequestConfig(out configAsJsonText, resp.State);

                        if (resp.Result == TdlLogReadResponseData.TdlLogReadResult.Success)
                        {
                            // Malformed or empty config text leads to an exception here or at the
                            // next member access, and the catch below reports it as
                            // FailUnknownError.
                            TdlConfig config = JsonConvert.DeserializeObject<TdlConfig>(configAsJsonText);

                            var logRequest = new TdlConfig.PendingLogRequest
                            {
                                LocationCode = req.LocationCd,
                                LocalTime = req.LocalTime,
                                RequestType = req.RequestType,
                                AutomatedSPoints = automatedSPoints

                            };

                            TdlLogReadResponseData.TdlLogReadResult result;

                            // The pending-log lookup reports its own outcome through the out
                            // value, which replaces the Success left by the config stage.
                            var data = config.GetPendingLog(logRequest, true, out result);

                            resp.Result = result;

                            // Property updates related to 'this' log request
                            data.UpdateLogProperties(logRequest.LocalTime, resp.State.UserId, data.TzOffset);

                            resp.Data = data;

                            // The raw config text is copied onto the response only when the
                            // request asks for it.
                            if (req.ReturnFullConfig)
                            {
                                resp.ConfigAsJsonText = configAsJsonText;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ShowFeedback(ex.Message);
                resp.Result = TdlLogReadResponseData.TdlLogReadResult.FailUnknownError;
            }

            return resp;
        }

        /// <summary>
        /// Signs in like LoginUser but returns a response object and also packages the session ids
        /// as a cookie list for callers that replay them. The list is built whatever the login
        /// result, so failed logins can carry empty values.
        /// </summary>
        public TdlLogReadResponseData LoginAPI(TdlLogReadRequestData request)
        {
            TdlLogReadResponseData resp = new TdlLogReadResponseData();
            resp.Result = TdlLoginStep1(request, resp.State);

            if (resp.Result == TdlLogReadResponseData.TdlLogReadResult.Success)
            {
                resp.Result = TdlLoginStep2(resp.State);
            }

            if (resp.State != null)
            {
                // JSESSIONID here is the step-2 value, not the step-1 one, matching the pair sent
                // by the config and upload calls.
                resp.State.Cookies = new List<TdlRestCookie> {
                    new TdlRestCookie { Key = SessionIdKey,    Value = resp.State.SessionId2Value   },
                    new TdlRestCookie { Key = SessionIdSsoKey, Value = resp.State.SessionIdSsoValue }
                };
            }

            return resp;
        }

        /// <summary>
        /// Builds the same two-cookie list from a write request's state without any network call.
        /// </summary>
        public List<TdlRestCookie> GetCookies(TdlLogWriteRequestData request)
        {
            return new List<TdlRestCookie>
                {
                    new TdlRestCookie { Key = SessionIdKey,    Value =  request.State.SessionId2Value   },
                    new TdlRestCookie { Key = SessionIdSsoKey, Value =  request.State.SessionIdSsoValue }
                };
        }


        /// <summary>
        /// Skips sign-on and config download: the caller supplies an already parsed config and a
        /// response whose State already holds the UserId. A null config ends in the catch block as
        /// FailUnknownError.
        /// </summary>
        public TdlLogReadResponseData RequestTemperatureLogFromV3Api(TdlConfig config, List<string> automatedSPoints, TdlLogReadRequestData request, TdlLogReadResponseData response)
        {
            ShowFeedback("RequestTemperatureLog");

            try
            {
                var logRequest = new TdlConfig.PendingLogRequest
                {
                    LocationCode = request.LocationCd,
                    LocalTime = request.LocalTime,
                    RequestType = request.RequestType,
                    AutomatedSPoints = automatedSPoints
                };

                TdlLogReadResponseData.TdlLogReadResult result;
                var data = config.GetPendingLog(logRequest, true, out result);
                response.Result = result;
                // Property updates related to 'this' log request
                data.UpdateLogProperties(logRequest.LocalTime, response.State.UserId, data.TzOffset);
                response.Data = data;
            }
            catch (Exception ex)
            {
                ShowFeedback(ex.Message);
                response.Result = TdlLogReadResponseData.TdlLogReadResult.FailUnknownError;
            }

            return response;
        }

        /// <summary>
        /// Posts a finished log to the SyncLogs endpoint with both session cookies and a locationCd
        /// header, then reads the new log id from the reply. The request, including its body, is
        /// built before the try block, so a failure while opening the request stream reaches the
        /// caller instead of becoming a result code.
        /// </summary>
        public TdlLogWriteResponseData UploadTemperatureLog(TdlLogWriteRequestData req)
        {
            ShowFeedback("UploadTemperatureLog");
            var resp = new TdlLogWriteResponseData();

            resp.Result = TdlLogWriteResponseData.TdlLogWriteResult.FailUnknownError;
            string posturl = GetEndpointUrl(TdlUtils.ETdlEndpoint.SyncLogs, req.State);
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(posturl);
            request.Method = "POST";
            // Step-2 JSESSIONID plus the SSO value; the step-1 id is not sent.
            var cookies = $"{SessionIdKey}={req.State.SessionId2Value};{SessionIdSsoKey}={req.State.SessionIdSsoValue}";
            request.Headers.Add("Cookie", cookies);
            // RequestData keeps the cookie string as sent, followed by ";url=" and the target URL.
            resp.RequestData = $"{cookies};url={posturl}";
            ShowFeedback("Cookie", Redact(cookies), false);
            request.Headers.Add("locationCd", req.State.ReadRequestData.LocationCd);
            // The JSON body comes from TdlUtils.BuildTdlLogWriteData, and RawData keeps that exact
            // text.
            string postData = JsonConvert.SerializeObject(TdlUtils.BuildTdlLogWriteData(req.LogData, req.UnitsToWrite, req.LocalCompletedTime));
            resp.RawData = postData;
            AddPayload(request, postData);

            try
            {
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                ShowFeedback("HTTP Status Code", response.StatusCode);
                resp.FullResponse = $"HTTP {response.StatusCode.ToString()};";

                var strm = response.GetResponseStream();

                if (strm != null)
                {
                    var data = new StreamReader(strm).ReadToEnd();

                    if (!string.IsNullOrWhiteSpace(data))
                    {
                        ShowFeedback("Resp length (B)", data.Length, false);
                        ShowFeedback("First 500 characters", data.Left(500));
                        // UnitsWritten is set as soon as a non-blank body arrives, before the log
                        // id is checked, so it can be filled even when Result ends as
                        // FailUnknownError.
                        resp.UnitsWritten = req.UnitsToWrite;
                        resp.FullResponse += data;

                        // Pulls an unquoted number after "logId". A reply containing "logId": 42
                        // yields 42. A quoted "42" or a missing key leaves the group empty, and -1
                        // is passed to the converter as the fallback.
                        resp.LogId = StrUtils.CvtStrToLong(new Regex(@"""logId""\s*:\s*(?<id>\d+)", RegexOptions.Compiled | RegexOptions.CultureInvariant).Match(data).Groups["id"].Value, -1);
                        ShowFeedback("Log ID", resp.LogId);

                        // Only a positive log id counts as Success; 0 or -1 give FailUnknownError.
                        resp.Result = resp.LogId > 0 ? TdlLogWriteResponseData.TdlLogWriteResult.Success : TdlLogWriteResponseData.TdlLogWriteResult.FailUnknownError;
                    }
                    else
                    {
                        resp.Result = TdlLogWriteResponseData.TdlLogWriteResult.EmptyResponse;
                    }
                }
                else
                {
                    resp.Result = TdlLogWriteResponseData.TdlLogWriteResult.EmptyStream;
                    resp.ErrorMessage = "NULL response";
                    ShowFeedback(resp.ErrorMessage);
                }
            }
            catch (WebException ex)
            {
                // Starts as WebException and is narrowed only for 401 and 403. With no HTTP
                // response at all, for example a timeout, ex.Response is null and the generic code
                // stays.
                resp.Result = TdlLogWriteResponseData.TdlLogWriteResult.WebException;
                ShowFeedback(ex.Message);

                var resexception = ex.Response as HttpWebResponse;

                if (resexception != null)
                {
                    if (resexception.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        resp.Result = TdlLogWriteResponseData.TdlLogWriteResult.Unauthorized;
                    }
                    else if (resexception.StatusCode == HttpStatusCode.Forbidden)
                    {
                        resp.Result = TdlLogWriteResponseData.TdlLogWriteResult.Forbidden;
                    }

                    resp.FullResponse += $" HTTP ex {resexception.StatusCode};status {ex.Status}";
                }
            }
            catch (Exception ex)
            {
                // Any non-web failure is reported as HttpException with its message kept.
                resp.Result = TdlLogWriteResponseData.TdlLogWriteResult.HttpException;
                resp.ErrorMessage = ex.Message;
                ShowFeedback(resp.ErrorMessage);
            }

            return resp;
        }

        /// <summary>
        /// Encodes the body as ASCII and sets content type, length and method before writing. It
        /// must be the last change to the request, because once GetRequestStream is called
        /// HttpWebRequest no longer accepts header changes.
        /// </summary>
        private static void AddPayload(HttpWebRequest request, string logData, string method = "POST")
        {
            byte[] byteArray = Encoding.ASCII.GetBytes(logData);
            request.ContentType = "application/json";
            request.ContentLength = byteArray.Length;
            request.Method = method;

            using (Stream dataStream = request.GetRequestStream())
            {
                dataStream.Write(byteArray, 0, byteArray.Length);
            }
        }

        /// <summary>
        /// PUTs an automatic log to the AutoLogs endpoint under a path built from location code, an
        /// eight-digit yyyyMMdd date and the hour from TdlUtils.GetLogHour. The reply text is kept
        /// for both success and error answers.
        /// </summary>
        public TdlAutoLogWriteResponseData UploadAutomaticLog(TdlAutoLogWriteRequestData req)
        {
            ShowFeedback("UploadAutomaticLog");
            var resp = new TdlAutoLogWriteResponseData();
            resp.Result = TdlAutoLogWriteResponseData.TdlAutoLogWriteResult.FailUnknownError;

            var date = req.LocalCompletedTime.ToString("yyyyMMdd");
            var hour = TdlUtils.GetLogHour(req.LocalCompletedTime);
            ShowFeedback($"date={date} hour={hour}");

            // Location code, date and hour are appended to the base URL as plain text, giving
            // base/{location}/log/auto/{date}/{hour}.
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(GetEndpointUrl(TdlUtils.ETdlEndpoint.AutoLogs, req.State) + $"/{req.LocationCode}/log/auto/{date}/{hour}");

            var cookies = $"{SessionIdKey}={req.State.SessionId2Value};{SessionIdSsoKey}={req.State.SessionIdSsoValue}";
            request.Headers.Add("Cookie", cookies);
            ShowFeedback("Cookie", Redact(cookies), false);

            // req.LogData is sent as-is; unlike the manual upload, no serialization happens here.
            AddPayload(request, req.LogData, "PUT");

            try
            {
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                ShowFeedback("HTTP Status Code", response.StatusCode);

                // Only 200 and 409 change the result; any other status that arrives here leaves
                // FailUnknownError.
                switch (response.StatusCode)
                {
                    case HttpStatusCode.OK:
                        resp.Result = TdlAutoLogWriteResponseData.TdlAutoLogWriteResult.Success;
                        break;

                    case HttpStatusCode.Conflict:
                        resp.Result = TdlAutoLogWriteResponseData.TdlAutoLogWriteResult.ConflictDoNotRetry;
                        break;
                }

                var strm = response.GetResponseStream();

                if (strm != null)
                {
                    StreamReader reader = new StreamReader(strm);

                    resp.ResponseText = reader.ReadToEnd();
                    if (resp.ResponseText == null)
                    {
                        resp.ResponseText = string.Empty;
                    }
                    ShowFeedback("Resp length (B)", resp.ResponseText.Length, false);
                    ShowFeedback("First 500 characters", resp.ResponseText.Left(500));
                }
            }
            catch (WebException ex)
            {
                // Only a 409 answer is reported as ConflictDoNotRetry. Other statuses and
                // connection failures stay FailUnknownError.
                resp.Result = (ex.Response as HttpWebResponse)?.StatusCode == HttpStatusCode.Conflict
                    ? TdlAutoLogWriteResponseData.TdlAutoLogWriteResult.ConflictDoNotRetry
                    : TdlAutoLogWriteResponseData.TdlAutoLogWriteResult.FailUnknownError;
                ShowFeedback(ex.Message);

                // Reading the error body is best effort. A null ex.Response or a read failure
                // lands in the empty catch and leaves the result already chosen above.
                try
                {
                    var strm = ex.Response.GetResponseStream();

                    if (strm != null)
                    {
                        StreamReader reader = new StreamReader(strm);

                        resp.ResponseText = reader.ReadToEnd();

                        if (resp.ResponseText == null)
                        {
                            resp.ResponseText = string.Empty;
                        }
                        ShowFeedback("Resp length (B)", resp.ResponseText.Length, false);
                        ShowFeedback("First 500 characters", resp.ResponseText.Left(500));
                    }
                }
                catch (Exception)
                {
                }
            }
            catch (Exception ex)
            {
                // Non-web failures give FailUnknownError with only the message logged.
                resp.Result = TdlAutoLogWriteResponseData.TdlAutoLogWriteResult.FailUnknownError;
                ShowFeedback(ex.Message);
            }

            return resp;
        }

        /// <summary>
        /// First sign-on step: POSTs to Signon with Basic credentials and a form body, then takes
        /// both session cookies from Set-Cookie. The response body is only logged. Success needs
        /// both cookies, so an HTTP 200 without them still returns FailUnknownError.
        /// </summary>
        public TdlLogReadResponseData.TdlLogReadResult TdlLoginStep1(TdlLogReadRequestData req, TdlLogConnState state)
        {
            ShowFeedback("Login step 1/2");
            var result = TdlLogReadResponseData.TdlLogReadResult.FailUnknownError;

            // Clearing first drops ids from any earlier session. Storing the request must come
            // before GetEndpointUrl, which reads the environment from state.ReadRequestData.
            state.Clear();
            state.ReadRequestData = req;

            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(GetEndpointUrl(TdlUtils.ETdlEndpoint.Signon, state));

            try
            {
                // The Authorization header must be added before AddSignonData opens the request
                // stream.
                AddAuthorization(request, state);
                AddSignonData(request, state);
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                ShowFeedback("HTTP Status Code", response.StatusCode);

                // Retrieve & Save session ID value . . .
                var strm = response.GetResponseStream();

                if (strm != null)
                {
                    StreamReader sreader = new StreamReader(strm);
                    string resp = sreader.ReadToEnd();
                    ShowFeedback("resp", resp, true);

                    string cookie = response.Headers["Set-Cookie"];
                    ShowFeedback("Set-Cookie", Redact(cookie), false);

                    // ParamString extracts each value from the raw header, with ';' passed as the
                    // terminator.
                    SetSessionId1Value(ParamString.GetValueStartingWith(cookie, "JSESSIONID=", ';'), state);
                    SetSessionIdSso1Value(ParamString.GetValueStartingWith(cookie, "JSESSIONIDSSO=", ';'), state);

                    if (!string.IsNullOrEmpty(state.SessionId1Value) && !string.IsNullOrEmpty(state.SessionIdSsoValue))
                    {
                        result = TdlLogReadResponseData.TdlLogReadResult.Success;
                    }
                }
                else
                {
                    ShowFeedback("NULL response");
                    result = TdlLogReadResponseData.TdlLogReadResult.EmptyResponse;
                }
            }
            catch (WebException ex)
            {
                ShowFeedback(ex.Message);

                var resexception = ex.Response as HttpWebResponse;

                // Only 401 maps to Unauthorized; other HTTP errors and connection failures stay
                // FailUnknownError.
                if ((resexception != null) && (resexception.StatusCode == HttpStatusCode.Unauthorized))
                {
                    result = TdlLogReadResponseData.TdlLogReadResult.Unauthorized;
                }
            }
            catch (Exception ex)
            {
                ShowFeedback(ex.Message);
            }

            return result;

        }

        /// <summary>
        /// Second sign-on step: GETs UserRights with only the SSO cookie from step 1, records the
        /// user id from the body and takes the new JSESSIONID from Set-Cookie. Success depends only
        /// on that JSESSIONID.
        /// </summary>
        public TdlLogReadResponseData.TdlLogReadResult TdlLoginStep2(TdlLogConnState state)
        {
            ShowFeedback("Login step 2/2");
            var result = TdlLogReadResponseData.TdlLogReadResult.FailUnknownError;

            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(GetEndpointUrl(TdlUtils.ETdlEndpoint.UserRights, state));

            request.Method = "GET";
            var cookies = string.Format("{0}={1}", SessionIdSsoKey, state.SessionIdSsoValue);
            request.Headers.Add("Cookie", cookies);
            // With redirects off, a redirect answer comes back as the response itself, so the
            // Set-Cookie read below is this response's header.
            request.AllowAutoRedirect = false;
            ShowFeedback("Cookie", Redact(cookies), false);

            try
            {
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                ShowFeedback("HTTP Status Code", response.StatusCode);

                // Retrieve & Save session ID value . . .
                var strm = response.GetResponseStream();

                if (strm != null)
                {
                    StreamReader sr = new StreamReader(strm);

                    string respUserRights = sr.ReadToEnd();

                    // Expects the id as quoted digits: "userid":"123" gives "123". Without a match
                    // UserId becomes an empty string, which does not change the result.
                    Regex regUserID = new Regex(@"""userid""\s*:\s*""(?<id>\d+)""", RegexOptions.Compiled | RegexOptions.CultureInvariant);

                    Match matchUserID = regUserID.Match(respUserRights);
                    state.UserId = matchUserID.Groups["id"].Value;
                    ShowFeedback("User ID", state.UserId);

                    string cookie = response.Headers["Set-Cookie"];
                    ShowFeedback("Set-Cookie", Redact(cookie), false);

                    // Stored as SessionId2Value, the id that the config and upload calls send.
                    SetSessionId2Value(ParamString.GetValueStartingWith(cookie, "JSESSIONID=", ';'), state);

                    if (!string.IsNullOrEmpty(state.SessionId2Value))
                    {
                        result = TdlLogReadResponseData.TdlLogReadResult.Success;
                    }
                }
                else
                {
                    ShowFeedback("NULL response");
                    result = TdlLogReadResponseData.TdlLogReadResult.EmptyResponse;
                }
            }
            catch (WebException ex)
            {
                ShowFeedback(ex.Message);
                HttpWebResponse resp = (HttpWebResponse)ex.Response;

                // As in step 1, only 401 becomes Unauthorized.
                if ((resp != null) && (resp.StatusCode == HttpStatusCode.Unauthorized))
                {
                    result = TdlLogReadResponseData.TdlLogReadResult.Unauthorized;
                }
            }
            catch (Exception ex)
            {
                ShowFeedback(ex.Message);
            }

            return result;
        }

        /// <summary>
        /// GETs the configuration for the request's location with both session cookies and returns
        /// the body through the out parameter. Any readable body counts as Success, even an empty
        /// one. On an exception the text stays empty and the result FailUnknownError.
        /// </summary>
        public TdlLogReadResponseData.TdlLogReadResult RequestConfig(out string configAsJsonText, TdlLogConnState state)
        {
            ShowFeedback("RequestConfig");
            var result = TdlLogReadResponseData.TdlLogReadResult.FailUnknownError;

            configAsJsonText = string.Empty;
            // The location code is appended to the query string as plain text.
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(GetEndpointUrl(TdlUtils.ETdlEndpoint.GetConfig, state) + "?deviceLocationCd=" + state.ReadRequestData.LocationCd);

            request.Method = "GET";
            var cookies = $"{SessionIdKey}={state.SessionId2Value};{SessionIdSsoKey}={state.SessionIdSsoValue}";
            request.Headers.Add("Cookie", cookies);
            ShowFeedback("Cookie", Redact(cookies), false);

            try
            {
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                ShowFeedback("HTTP Status Code", response.StatusCode);

                // Retrieve requested config
                var strm = response.GetResponseStream();

                if (strm != null)
                {
                    StreamReader sr = new StreamReader(strm);

                    configAsJsonText = sr.ReadToEnd();
                    ShowFeedback("Data length (B)", configAsJsonText.Length, false);
                    ShowFeedback("Config resp - first 200 characters", configAsJsonText.Left(200), true);

                    result = TdlLogReadResponseData.TdlLogReadResult.Success;
                }
                else
                {
                    ShowFeedback("NULL response");
                    result = TdlLogReadResponseData.TdlLogReadResult.EmptyResponse;
                }
            }
            catch (Exception ex)
            {
                ShowFeedback(ex.Message);
            }

            return result;
        }

        /// <summary>
        /// The URL depends only on the endpoint and the environment stored by step 1, so
        /// state.ReadRequestData must be set before any call that reaches here.
        /// </summary>
        private static string GetEndpointUrl(TdlUtils.ETdlEndpoint endpoint, TdlLogConnState state)
        {
            return TdlUtils.GetEndpointUrl(endpoint, state.ReadRequestData.Environment);
        }

        /// <summary>
        /// Stores the value even when blank, which later fails the step-1 check, but logs only a
        /// non-blank one, redacted.
        /// </summary>
        private void SetSessionId1Value(string value, TdlLogConnState state)
        {
            state.SessionId1Value = value;
            if (!string.IsNullOrWhiteSpace(value))
            {
                ShowFeedback(SessionIdKey, Redact(value), true);
            }
        }

        /// <summary>
        /// Same rule as the step-1 setter, applied to the step-2 id that later requests send.
        /// </summary>
        private void SetSessionId2Value(string value, TdlLogConnState state)
        {
            state.SessionId2Value = value;
            if (!string.IsNullOrWhiteSpace(value))
            {
                ShowFeedback(SessionIdKey, Redact(value), true);
            }
        }

        /// <summary>
        /// Writes SessionIdSsoValue, the single SSO value shared by both steps and all later
        /// requests.
        /// </summary>
        private void SetSessionIdSso1Value(string value, TdlLogConnState state)
        {
            state.SessionIdSsoValue = value;
            if (!string.IsNullOrWhiteSpace(value))
            {
                ShowFeedback(SessionIdSsoKey, Redact(value), true);
            }
        }

        /// <summary>
        /// Null or empty comes back unchanged so the log shows the value was absent. Anything else
        /// becomes "***", which also hides its length.
        /// </summary>
        private static string Redact(string value)
        {
            return string.IsNullOrEmpty(value) ? value : "***";
        }

        /// <summary>
        /// Builds "user:password", encodes it with Encoding.Default and base64s it. "u:p" becomes
        /// "dTpw", sent as "Basic dTpw".
        /// </summary>
        private void AddAuthorization(HttpWebRequest request, TdlLogConnState state)
        {
            string authInfo = string.Format("{0}:{1}", state.ReadRequestData.UserName, state.ReadRequestData.Password);
            authInfo = Convert.ToBase64String(Encoding.Default.GetBytes(authInfo));
            request.Headers.Add("Authorization", "Basic " + authInfo);
        }

        /// <summary>
        /// Writes the sign-on form body and makes the request a POST. The user name is concatenated
        /// without URL encoding, and the language and tapp values are fixed.
        /// </summary>
        private void AddSignonData(HttpWebRequest request, TdlLogConnState state)
        {
            string signData = "j_username=" + state.ReadRequestData.UserName + "&lang=en&tapp=1";
            byte[] byteArray = Encoding.ASCII.GetBytes(signData);
            request.ContentType = "application/x-www-form-urlencoded";
            request.ContentLength = byteArray.Length;
            request.Method = "POST";

            using (Stream dataStream = request.GetRequestStream())
            {
                dataStream.Write(byteArray, 0, byteArray.Length);
            }
        }

        /// <summary>
        /// The event for sending feedback text
        /// </summary>
        public event EventHandler<FeedbackEventArgs> Feedback = delegate { };

        /// <summary>
        /// Raises the feedback event when verbose
        /// </summary>
        private void ShowFeedback(string text)
        {
            // Feedback starts with an empty delegate, so raising it needs no null check even with
            // no subscribers.
            if (Verbose)
            {
                Feedback(this, new FeedbackEventArgs(FeedbackEventType.Dbg, text));
            }
        }

        /// <summary>
        /// Formats a labelled value: ("User ID", 42) gives "User ID: 42", or "User ID: [42]" with
        /// braces. A null value shows as nothing after the label.
        /// </summary>
        private void ShowFeedback<T>(string prefix, T value, bool braces = false)
        {
            if (braces)
            {
                ShowFeedback($"{prefix}: [{value}]");
            }
            else
            {
                ShowFeedback($"{prefix}: {value}");
            }
        }

    }
}
