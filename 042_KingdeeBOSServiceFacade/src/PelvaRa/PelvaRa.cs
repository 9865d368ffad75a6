/*
 * Sends service calls as form-encoded HTTP POSTs and turns each answer body back into a typed
 * value. It can run on the calling thread (Execute, IsCanConnect) or on the thread pool
 * (ExecuteAsync, which goes through the retry and sequence managers). Post builds every request:
 * it may switch the request to JSON by URL keyword, adds a timestamp when asked, attaches cookies
 * from the shared manager or from the request's own container, sets sticky and CSRF headers, and
 * writes the ap fields followed by format. ReadResponse runs for both success and fault answers,
 * so returned cookies and session ids are recorded even when a call fails. The keyword lists and
 * the cookie manager are static, so every instance shares them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.ServiceFacade.PelvaRa
{
    /// <summary>
    /// 服务调用客户端：把请求以 HTTP POST 发往 &lt;服务全名&gt;.&lt;方法&gt;.common.kdsvc，参数为表单字段
    /// ap0、ap1…（按请求的报文格式序列化，见 ParaDictionary）及 format（格式的整数值）；应答正文按同一格式
    /// 读成返回值，非 200 应答读成 ServiceException（状态码与服务端给出的消息）。
    /// 会话 cookie、粘滞头、失败重试与顺序请求交给同目录的各管理者。
    /// </summary>
    public class PelvaRa
    {
        /// <summary>
        /// Cookie name read and written by SetAspNetSessionId and GetAspNetSessionId; when the
        /// server returns it, a new client session starts with its value.
        /// </summary>
        private const string C_AspNetSessionIdKey = "ASP.NET_SessionId";

        /// <summary>
        /// A returned cookie with this name, compared without case, starts a new client session in
        /// the same way as the ASP.NET one.
        /// </summary>
        private const string C_KDSVCSessionIdKey = "kdservice-sessionid";

        /// <summary>
        /// The returned value of this cookie is also copied to ClientSession.AWSELB, and GetAWSELB
        /// reads it back for a host.
        /// </summary>
        private const string C_AWSELBKey = "AWSELB";

        /// <summary>
        /// Header that carries req.CSRFToken; it is set only when the token is not blank.
        /// </summary>
        private const string C_CSRFTokenKey = "csrftoken";

        /// <summary>
        /// Shared by every proxy, so a session opened by one proxy is used by all of them.
        /// </summary>
        private static readonly KDSecureCookieManager cookieManager = new KDSecureCookieManager();

        /// <summary>
        /// Taken only by Append, which writes the lists; ContainsKeyword reads them without it.
        /// </summary>
        private static readonly object keywordsLock = new object();

        /// <summary>
        /// Lower-case substrings matched against the service URL in Post; a match switches the
        /// request to JSON unless excludeJsonKeywords also matches.
        /// </summary>
        private static List<string> forceJsonKeywords = new List<string>();

        /// <summary>
        /// Checked after forceJsonKeywords; any match here keeps the request in its own format.
        /// </summary>
        private static List<string> excludeJsonKeywords = new List<string>();

        /// <summary>
        /// Read only through IsHandshakeReq.
        /// </summary>
        private static List<string> handshakeReqKeywords = new List<string>();

        /// <summary>
        /// 要保留并回送的第三方 cookie 名（';' 分隔；"all" 为全部）
        /// </summary>
        public static string KeepThirdCookieKeys { get; set; }

        /// <summary>
        /// 服务端握手下发的开关，客户端只记录
        /// </summary>
        public static bool UseKDBizEtag { get; set; }

        /// <summary>
        /// 请求地址带时间戳，避开中间缓存
        /// </summary>
        public static bool UseUrlWithTS { get; set; }

        /// <summary>
        /// 客户端信息（JSON 文本），由客户端程序设置
        /// </summary>
        public static string ClientInfo { get; set; }

        /// <summary>
        /// Mirrors SerializerManager.EnabledHttpCompressed and has no setter here.
        /// </summary>
        public static bool HttpCompressed
        {
            get { return SerializerManager.EnabledHttpCompressed; }
        }

        public static string GetAppFriendlyName()
        {
            return AppDomain.CurrentDomain.FriendlyName;
        }

        /// <summary>
        /// 把异常写入客户端日志（应用服务器上写入平台日志），返回给用户看的提示
        /// </summary>
        public static string WriteClientLog(Exception ex)
        {
            // A null exception gives an empty message, and nothing is logged.
            if (ex == null)
            {
                return string.Empty;
            }
            return PelvaRaException.WriteClientLog(typeof(PelvaRa), ex.ToString(), AppDomain.CurrentDomain.BaseDirectory, GetAppFriendlyName());
        }

        /// <summary>
        /// 地址含这些关键字的请求改用 JSON 报文（reset 为真时先清空原名单）
        /// </summary>
        public static void AppenForceJSON(string keywords, bool reset)
        {
            Append(ref forceJsonKeywords, keywords, reset);
        }

        /// <summary>
        /// 地址含这些关键字的请求不改用 JSON 报文
        /// </summary>
        public static void AppenExcludeJSON(string keywords)
        {
            Append(ref excludeJsonKeywords, keywords, false);
        }

        /// <summary>
        /// 地址含这些关键字的请求是握手请求，JSON 报文时也带握手头
        /// </summary>
        public static void AppenHandshakeReqs(string keywords)
        {
            Append(ref handshakeReqKeywords, keywords, false);
        }

        /// <summary>
        /// True when the path, ignoring case, contains any registered handshake keyword; a blank
        /// path is never a handshake request.
        /// </summary>
        public static bool IsHandshakeReq(string path)
        {
            return ContainsKeyword(handshakeReqKeywords, path);
        }

        private static void Append(ref List<string> list, string keywords, bool reset)
        {
            lock (keywordsLock)
            {
                // The list is replaced, never changed in place, so readers can walk it unlocked.
                List<string> result = reset ? new List<string>() : new List<string>(list);
                // Blank keywords leave the list as it was, or empty it when reset is true.
                if (!string.IsNullOrWhiteSpace(keywords))
                {
                    // Both ';' and ',' separate keywords. Example: "BizForm; Report,," with reset
                    // true yields ["bizform", "report"], because the empty pieces are dropped and
                    // each piece is trimmed and lowered.
                    foreach (string keyword in keywords.Split(new char[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        string key = keyword.Trim().ToLowerInvariant();
                        // An entry made only of spaces trims to nothing and is skipped, and a
                        // duplicate is dropped, so each keyword appears once.
                        if (key.Length > 0 && !result.Contains(key))
                        {
                            result.Add(key);
                        }
                    }
                }
                // Callers pass the static field itself, so this assignment replaces that field
                // with the new list.
                list = result;
            }
        }

        private static bool ContainsKeyword(List<string> list, string text)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return false;
            }
            // Keywords are stored in lower case, so lowering the text makes the match ignore case;
            // the match is by substring, so the keyword "bill" also hits a URL containing
            // "billlist".
            string lower = text.ToLowerInvariant();
            return list.Any(t => lower.Contains(t));
        }

        /// <summary>
        /// Stores the id under the given cookie domain, where later PerClient requests pick it up,
        /// and starts a new client session with it.
        /// </summary>
        public void SetAspNetSessionId(string sessionId, string domain)
        {
            cookieManager.SetValue(domain, C_AspNetSessionIdKey, sessionId);
            ClientSession.NewSession(sessionId);
        }

        /// <summary>
        /// new Uri throws on a relative or malformed host URL; a missing cookie gives an empty
        /// string.
        /// </summary>
        public string GetAspNetSessionId(string hostUrl)
        {
            return cookieManager.GetValue(new Uri(hostUrl), C_AspNetSessionIdKey, string.Empty);
        }

        public string GetAWSELB(string hostUrl)
        {
            return cookieManager.GetValue(new Uri(hostUrl), C_AWSELBKey, string.Empty);
        }

        /// <summary>
        /// 服务能否调通：服务应答成功为真，否则为假
        /// </summary>
        public bool IsCanConnect(KDBaseRequest req)
        {
            // Any failure, including a non-200 answer, is logged and reported as false; the answer
            // body is discarded.
            try
            {
                this.Post(req);
                return true;
            }
            catch (Exception ex)
            {
                WriteClientLog(ex);
                return false;
            }
        }

        public T Execute<T>(KDBaseRequest req)
        {
            string text;
            try
            {
                // Post runs on the calling thread; an error raised by Decode below is not wrapped
                // and reaches the caller as thrown.
                text = this.Post(req);
            }
            catch (ServiceException ex)
            {
                // DirectThrowException hands the caller the underlying fault (e.g. the WebException).
                if (req.DirectThrowException && ex.InnerException != null)
                {
                    throw ex.InnerException;
                }
                // Without DirectThrowException, the ServiceException carrying the status code and
                // the server's message is rethrown unchanged.
                throw;
            }
            return Decode<T>(req, text);
        }

        /// <summary>
        /// 旧式异步调用：回调只得到返回值，失败时为默认值（异常写入客户端日志）
        /// </summary>
        public void ExecuteAsync<T>(KDBaseRequest req, Action<T> callback)
        {
            // Adapts this callback to the AsyncResult overload; on failure the callback receives
            // ReturnValue, which holds default(T), for example null or 0.
            Action<AsyncResult<T>> asyncCallback = result =>
            {
                if (!result.Successful)
                {
                    WriteClientLog(result.Exception);
                }
                if (callback != null)
                {
                    callback(result.ReturnValue);
                }
            };
            this.ExecuteAsync<T>(req, asyncCallback);
        }

        /// <summary>
        /// 异步调用：在线程池上发送，结果经回调返回。动态表单请求在网络失败时按 RequestRetryManager 重试；
        /// 顺序请求（KDBaseRequest.IsSeqReq 且请求有 SeqQueueId）按队列逐个发送
        /// </summary>
        public void ExecuteAsync<T>(KDBaseRequest req, Action<AsyncResult<T>> callback)
        {
            // Turns the raw body into T. A decode failure becomes a ServiceException with code 0;
            // this is only reported to the caller, because PostAsync has already decided on retry
            // by then.
            Action<AsyncResult<string>> done = result =>
            {
                // With no callback the result is dropped, but the request is still sent.
                if (callback == null)
                {
                    return;
                }
                if (!result.Successful)
                {
                    callback(AsyncResult<T>.Fail(result.Exception));
                    return;
                }
                T value;
                try
                {
                    value = Decode<T>(req, result.ReturnValue);
                }
                catch (Exception ex)
                {
                    callback(AsyncResult<T>.Fail(new ServiceException(0, ex.Message, ex)));
                    return;
                }
                callback(AsyncResult<T>.Success(value));
            };
            // Retry notices are action JSON for a dynamic form, which takes string results.
            Action<AsyncResult<string>> message = result =>
            {
                // When T is any type other than string, retry notices are dropped.
                if (callback != null && typeof(T) == typeof(string))
                {
                    callback(new AsyncResult<T> { Successful = true, ReturnValue = (T)(object)result.ReturnValue });
                }
            };
            // The state bundles the request, both callbacks and PostAsync, so code that holds it
            // can post the request again. It is registered with the retry manager before any send.
            RequestState state = new RequestState(req, done, message, this.PostAsync);
            RequestRetryManager.NewRequestRetry(state);
            // When Put returns true, the queue has taken the request and this method does not post
            // it. When Put returns false, or sequential mode is off, the request is posted at
            // once.
            if (KDBaseRequest.IsSeqReq() && KDSeqReqManager.Put(req.SeqQueueId, state))
            {
                return;
            }
            this.PostAsync(req, done);
        }

        private void PostAsync(KDBaseRequest req, Action<AsyncResult<string>> done)
        {
            // Post blocks, so it runs on a pool thread, and done is invoked on that same thread.
            ThreadPool.QueueUserWorkItem(_ =>
            {
                AsyncResult<string> result;
                bool networkFault = false;
                try
                {
                    result = AsyncResult<string>.Success(this.Post(req));
                }
                catch (Exception ex)
                {
                    // Errors that are not ServiceExceptions get code -1, so they are never treated
                    // as network faults and are never retried.
                    ServiceException fault = ex as ServiceException ?? new ServiceException(-1, ex.Message, ex);
                    // Code 0: the server gave no answer at all.
                    networkFault = fault.Code == 0;
                    result = AsyncResult<string>.Fail(fault);
                }
                finally
                {
                    // Runs whether Post succeeded or failed, so the sequence queue moves on before
                    // the callback runs; a blank SeqQueueId skips this step.
                    if (KDBaseRequest.IsSeqReq() && !string.IsNullOrWhiteSpace(req.SeqQueueId))
                    {
                        KDSeqReqManager.RspReturn(req.SeqQueueId);
                        KDSeqReqManager.Next(req.SeqQueueId);
                    }
                }
                // Only a failure with no answer at all goes to RequestFailure, together with a
                // delegate that delivers the failure. Every other outcome ends the retry entry and
                // calls done directly.
                if (networkFault)
                {
                    RequestRetryManager.RequestFailure(req, () => done(result));
                }
                else
                {
                    RequestRetryManager.RequestStopRetry(req);
                    done(result);
                }
            });
        }

        /// <summary>
        /// 发送请求，返回应答正文；失败抛 ServiceException（未得到应答时 Code 为 0）
        /// </summary>
        private string Post(KDBaseRequest req)
        {
            string url = req.GetServiceUrl();
            // A matching keyword switches the request to JSON before its parameters are written,
            // so the answer is read in the same format.
            if (SerializerManager.EnableKDSVCJsonProg && req.Format != MessageFormats.JSON
                && ContainsKeyword(forceJsonKeywords, url) && !ContainsKeyword(excludeJsonKeywords, url))
            {
                // This changes req itself, so Decode later reads the answer as JSON, and any
                // repeat of the same request is also sent as JSON.
                req.Format = MessageFormats.JSON;
            }
            if (UseUrlWithTS)
            {
                // Appends "?ts=" or "&ts=" with the current local tick count, so each URL differs
                // from the one before.
                url += (url.Contains("?") ? "&" : "?") + "ts=" + DateTime.Now.Ticks;
            }
            HttpWebRequest web = (HttpWebRequest)WebRequest.Create(url);
            web.Method = "POST";
            web.ContentType = "application/x-www-form-urlencoded; charset=utf-8";
            web.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
            // A zero or negative timeout leaves the HttpWebRequest defaults. Example: 30 s gives
            // 30000 ms for both Timeout and ReadWriteTimeout.
            if (req.TimeOut > TimeSpan.Zero)
            {
                web.Timeout = (int)req.TimeOut.TotalMilliseconds;
                web.ReadWriteTimeout = web.Timeout;
            }
            // PerClient requests share cookies through the static manager; every other session
            // model gets a container built by the request.
            if (req.SessionModel == SessionModel.PerClient)
            {
                cookieManager.InitCookies(req, web);
            }
            else
            {
                web.CookieContainer = req.CreateCookieContainer();
            }
            // Extra cookies from the request are URL-encoded and added for this URI, on top of the
            // shared or request-built ones.
            foreach (KeyValuePair<string, string> cookie in req.Cookies)
            {
                web.CookieContainer.Add(web.RequestUri, new Cookie(cookie.Key, HttpUtility.UrlEncode(cookie.Value)));
            }
            KDStickHeaderManager.SeRequesttHeader(web, req);
            if (!string.IsNullOrWhiteSpace(req.CSRFToken))
            {
                web.Headers.Set(C_CSRFTokenKey, req.CSRFToken);
            }

            // ParaDictionary yields the ap0, ap1… fields already serialized in req.Format, so the
            // body and the format field always agree.
            ParaDictionary paras = new ParaDictionary(req.Format, Encoding.UTF8, req.GetServiceParameters(), req.Compressed, req.URLFormEncode, req.CompressedApk);
            StringBuilder body = new StringBuilder();
            foreach (KeyValuePair<string, string> para in paras)
            {
                // Each value is URL-encoded as UTF-8, and every pair ends in '&', which is why
                // format is appended with no separator. Example: ap0 = "a b" gives
                // "ap0=a+b&format=<int of req.Format>".
                body.Append(para.Key).Append('=').Append(HttpUtility.UrlEncode(para.Value, Encoding.UTF8)).Append('&');
            }
            body.Append("format=").Append((int)req.Format);

            // Paired with ReleaseRequest in the finally block, so the lock is released after
            // success, after a fault answer and after any other exception.
            KDServiceRequestSimpleLocker.LockRequest(web);
            try
            {
                byte[] data = Encoding.UTF8.GetBytes(body.ToString());
                // ContentLength is the byte count of the UTF-8 body, not its character count.
                web.ContentLength = data.Length;
                using (Stream stream = web.GetRequestStream())
                {
                    stream.Write(data, 0, data.Length);
                }
                // Disposing the response closes its stream once the body has been read.
                using (HttpWebResponse resp = (HttpWebResponse)web.GetResponse())
                {
                    return this.ReadResponse(web, resp);
                }
            }
            catch (WebException ex)
            {
                HttpWebResponse resp = ex.Response as HttpWebResponse;
                // A WebException with no response means no answer came back (a timeout, a refused
                // connection, a name lookup failure), so the code is 0, which PostAsync treats as
                // a network fault.
                if (resp == null)
                {
                    throw new ServiceException(0, ex.Message, ex);
                }
                using (resp)
                {
                    // A fault answer goes through ReadResponse as well, so cookies and sticky
                    // headers on an error reply are still recorded.
                    string text = this.ReadResponse(web, resp);
                    // The HTTP status, for example 500, becomes the exception code, and the
                    // message is taken from the body.
                    throw new ServiceException((int)resp.StatusCode, GetFaultMessage(text, ex.Message), ex);
                }
            }
            finally
            {
                KDServiceRequestSimpleLocker.ReleaseRequest(web);
            }
        }

        private string ReadResponse(HttpWebRequest web, HttpWebResponse resp)
        {
            // Sticky headers and cookies are recorded before the body is read.
            KDStickHeaderManager.GetResponseHeader(resp);
            foreach (Cookie cookie in resp.Cookies)
            {
                string value = HttpUtility.UrlDecode(cookie.Value);
                cookieManager.SetValue(web.RequestUri, cookie.Name, value);
                // Either session cookie name counts, compared without case, and starts a new
                // client session with the URL-decoded value.
                if (C_KDSVCSessionIdKey.Equals(cookie.Name, StringComparison.OrdinalIgnoreCase)
                    || C_AspNetSessionIdKey.Equals(cookie.Name, StringComparison.OrdinalIgnoreCase))
                {
                    ClientSession.NewSession(value);
                }
                else if (C_AWSELBKey.Equals(cookie.Name, StringComparison.OrdinalIgnoreCase))
                {
                    ClientSession.AWSELB = value;
                }
            }
            cookieManager.KeepThirdCookies(resp.Cookies, web);
            // Records the time of the last answer, fault answers included.
            ClientSession.LastAccessTimeForCheck = DateTime.Now;
            // UTF-8 is used when the answer names no charset, or names one that .NET does not
            // recognise.
            Encoding encoding = Encoding.UTF8;
            if (!string.IsNullOrWhiteSpace(resp.CharacterSet))
            {
                try
                {
                    encoding = Encoding.GetEncoding(resp.CharacterSet);
                }
                catch (ArgumentException)
                {
                }
            }
            using (StreamReader reader = new StreamReader(resp.GetResponseStream(), encoding))
            {
                return reader.ReadToEnd();
            }
        }

        /// <summary>
        /// The server answers a fault with a showConfirm action whose msg is HTML-encoded; any
        /// other body is taken as the message itself.
        /// </summary>
        private static string GetFaultMessage(string text, string def)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return def;
            }
            try
            {
                // Only a body that starts with '[' is tried as an action list; the message is
                // taken from params[0].msg of the first action.
                if (text.TrimStart().StartsWith("["))
                {
                    JSONArray actions = JSONArray.Parse(text);
                    JSONObject action = actions.Count > 0 ? actions[0] as JSONObject : null;
                    JSONArray parameters = action == null ? null : action.GetValue<JSONArray>("params", null);
                    JSONObject parameter = parameters != null && parameters.Count > 0 ? parameters[0] as JSONObject : null;
                    string msg = parameter == null ? null : parameter.GetValue<string>("msg", null);
                    if (!string.IsNullOrWhiteSpace(msg))
                    {
                        // Example: a msg of "a &amp;lt; b" is returned as "a < b".
                        return HttpUtility.HtmlDecode(msg);
                    }
                }
            }
            catch (Exception)
            {
            }
            // Invalid JSON, a missing msg or any other body falls through to the raw text.
            return text;
        }

        /// <summary>
        /// A string result is handed over as sent unless it is a JSON string literal, so callers
        /// that unzip compressed text themselves get it untouched.
        /// </summary>
        private static T Decode<T>(KDBaseRequest req, string text)
        {
            // Example: for T = string, a body of "abc" or "eJ…" is returned as is, while a body
            // that starts with a quote is deserialized into the unquoted text.
            if (typeof(T) == typeof(string) && (text == null || !text.StartsWith("\"")))
            {
                return (T)(object)text;
            }
            // Uses req.Format, which Post may have switched to JSON, and req.Compressed. A null
            // result, for example from an empty body, becomes default(T).
            object value = new SerializerProxy(req.Format, Encoding.UTF8, req.Compressed).Deserialize(text, typeof(T));
            return value == null ? default(T) : (T)value;
        }
    }
}
