/*
 * Sends HTTP requests through HttpWebRequest and returns the response body as a string or a byte
 * array. Every GET, POST, PostJson and PostFile overload goes through Execute<T>. It configures
 * the request (user agent, timeout, content type, headers, and a client certificate for https),
 * optionally gzips the body, writes it, then reads and decompresses the response. PostAsync goes
 * through ExecuteAsync, which passes the response bytes to a callback via ResponseCallback but
 * still blocks the calling thread until that callback has finished. The static constructor and the
 * TimeOut field hold process-wide settings shared by every call.
 */
using Kingdee.BOS;
using Kingdee.BOS.IDA;
using Kingdee.BOS.Log;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;

namespace Kingdee.BOS.Http
{
    /// <summary>
    /// Http client util class.
    /// </summary>
    public static class HttpUtil
    {
        /// <summary>
        /// Default request timeout in milliseconds (60,000), used whenever a caller passes no
        /// timeOut. It is public and mutable, so changing it affects every later call that relies
        /// on the default.
        /// </summary>
        public static int TimeOut = 1 * 60 * 1000;//1min

        /// <summary>
        /// The content type.
        /// </summary>
        private static readonly string _contentType = "application/x-www-form-urlencoded";
        /// <summary>
        /// Not used by ExecuteAsync; each call waits on its own event carried in RequestState.
        /// </summary>
        private static ManualResetEvent _allDone = new ManualResetEvent(false);

        /// <summary>
        /// Initializes static members of the <see cref="HttpUtil"/> class.
        /// Static contructor to workaround .net 4 client issue.
        /// </summary>
        static HttpUtil()
        {
            // Workaround for .net 4 Framework
            try
            {
                // ServicePointManager settings are process-wide, so enabling TLS 1.0, 1.1 and 1.2
                // here affects every HttpWebRequest in the AppDomain, not just this class. A
                // failure is only logged, and static initialisation continues.
                System.Net.ServicePointManager.SecurityProtocol =
                    SecurityProtocolType.Tls |
                    SecurityProtocolType.Tls11 |
                    SecurityProtocolType.Tls12;
            }
            catch (Exception ex)
            {
                Logger.Error("HttpUtil", "Fail to set securityProtocol", ex);
            }

            ServicePointManager.Expect100Continue = true;
            // Accepts a server certificate only when the TLS handshake reports no policy errors.
            // Like the settings above, this callback applies to all requests in the process.
            ServicePointManager.ServerCertificateValidationCallback =
                (param0, param1, param2, param3) => param3 == SslPolicyErrors.None;
        }

        #region GET
        /// <summary>
        /// Gets the specified URL.
        /// </summary>
        /// <param name="url">The URL.</param>
        /// <returns>The string.</returns>
        public static string Get(string url)
        {
            // With null header, content type, timeout and content, Execute sends a GET without a
            // body, using the form-urlencoded content type and the TimeOut default.
            return Execute<string>(url, HttpMethod.GET, null, null, null, null);
        }

        /// <summary>
        /// Get with requested timeout
        /// </summary>
        /// <param name="timeOut">ms</param>
        public static string Get(string url, int? timeOut)
        {
            // A null timeOut falls back to the TimeOut field.
            return Execute<string>(url, HttpMethod.GET, null, null, timeOut, null);
        }
        #endregion

        #region POST

        /// <summary>
        /// Post by the specified url.
        /// </summary>
        /// <param name="url">The URL.</param>
        /// <param name="content">The content.</param>
        /// <returns>The response string.</returns>
        public static string Post(string url, string content)
        {
            // The string is sent as UTF-8 with the default form-urlencoded content type and no
            // extra headers.
            return Execute<string>(url, HttpMethod.POST, null, null, null, content);
        }

        /// <summary>
        /// Post by the specified url.
        /// </summary>
        /// <param name="url">The URL.</param>
        /// <param name="header">The header.</param>
        /// <param name="content">The content.</param>
        /// <returns>The response string.</returns>
        public static string Post(string url, Dictionary<string, string> header, string content)
        {
            // Each header entry is added to the request as is; see Execute for which names are
            // refused.
            return Execute<string>(url, HttpMethod.POST, header, null, null, content);
        }

        /// <summary>
        /// Post by the specified url with requested timeout parameter.
        /// </summary>
        /// <param name="timeOut">ms</param>
        public static string Post(string url, Dictionary<string, string> header, int timeOut, string content)
        {
            // Here timeOut is required rather than nullable, so this overload always overrides the
            // TimeOut default.
            return Execute<string>(url, HttpMethod.POST, header, null, timeOut, content);
        }

        /// <summary>
        /// Post by the specified url.
        /// </summary>
        /// <param name="url">The URL.</param>
        /// <param name="header">The header.</param>
        /// <param name="content">The content.</param>
        /// <returns>The response string.</returns>
        public static T Post<T>(string url, Dictionary<string, string> header, string content)
        {
            // Execute returns the text when T is string and otherwise casts the raw response bytes
            // to T, so T has to be string, byte[] or object.
            return Execute<T>(url, HttpMethod.POST, header, null, null, content);
        }

        /// <summary>
        /// Post by the specified url with requested timeout parameter.
        /// </summary>
        public static T Post<T>(string url, Dictionary<string, string> header, int timeOut, string content)
        {
            return Execute<T>(url, HttpMethod.POST, header, null, timeOut, content);
        }

        /// <summary>
        /// Post by the specified url.
        /// </summary>
        /// <param name="url">The URL.</param>
        /// <param name="content">The content.</param>
        public static void PostAsync(string url, string content, Action<byte[]> respFunc)
        {
            // Despite the name, this blocks until the response has been handed to respFunc or the
            // request has failed. Failures are logged, not thrown.
            ExecuteAsync(url, HttpMethod.POST, null, null, null, content, false, respFunc);
        }

        /// <summary>
        /// Post by the specified url.
        /// </summary>
        /// <param name="url">The URL.</param>
        /// <param name="header">The header.</param>
        /// <param name="content">The content.</param>
        public static void PostAsync(string url, Dictionary<string, string> header, string content, Action<byte[]> respFunc)
        {
            // Same as the overload above but with extra request headers; it also waits for the
            // response before returning.
            ExecuteAsync(url, HttpMethod.POST, header, null, null, content, false, respFunc);
        }

        /// <summary>
        /// Post by the specified url.
        /// </summary>
        /// <param name="url">The URL.</param>
        /// <param name="header">The header.</param>
        /// <param name="content">The content.</param>
        public static void PostAsync(string url, Dictionary<string, string> header, int timeOut, string content, Action<byte[]> respFunc)
        {
            // timeOut sets the request timeout and also how long ExecuteAsync waits before
            // aborting the request.
            ExecuteAsync(url, HttpMethod.POST, header, null, timeOut, content, false, respFunc);
        }

        /// <param name="url">
        /// The URL.
        /// </param>
        /// <param name="header">
        /// The header.
        /// </param>
        /// <param name="content">
        /// The content.
        /// </param>
        /// <returns>
        /// The response bytes.
        /// </returns>
        public static byte[] PostFile(string url, Dictionary<string, string> header, byte[] content)
        {
            // Without a content type, the bytes are sent uncompressed and labelled
            // application/x-www-form-urlencoded.
            return Execute<byte[]>(
                url,
                HttpMethod.POST,
                header,
                null,
                null,
                content);
        }

        public static byte[] PostFile(string url, Dictionary<string, string> header, byte[] content, bool isCompress)
        {
            // With isCompress true, the bytes are gzipped and a CompressType: gzip header is
            // added. The content type is multipart/form-data, and the bytes are sent exactly as
            // passed, with no multipart framing built here.
            return Execute<byte[]>(
                url,
                HttpMethod.POST,
                header,
                "multipart/form-data",
                null,
                content,
                isCompress);
        }

        public static byte[] PostFile(string url, Dictionary<string, string> header, int timeOut, byte[] content, bool isCompress)
        {
            // Same as the overload above, with an explicit timeout in milliseconds.
            return Execute<byte[]>(
                url,
                HttpMethod.POST,
                header,
                "multipart/form-data",
                timeOut,
                content,
                isCompress);
        }

        /// <summary>
        /// The post json.
        /// </summary>
        /// <param name="url">
        /// The URL.
        /// </param>
        /// <param name="content">
        /// The content.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        public static string PostJson(string url, string content)
        {
            // Sends the string as UTF-8 with content type application/json and returns the
            // response text.
            return Execute<string>(url, HttpMethod.POST, null, "application/json", null, content);
        }

        /// <summary>
        /// The post json with requested timeout parameter.
        /// </summary>
        public static string PostJson(string url, int? timeOut, string content)
        {
            // A null timeOut uses the TimeOut default.
            return Execute<string>(url, HttpMethod.POST, null, "application/json", timeOut, content);
        }

        /// <summary>
        /// The post json with requested timeout parameter.
        /// </summary>
        public static string PostJson(string url, Dictionary<string, string> header, int? timeOut, string content)
        {
            // Adds caller headers on top of the JSON content type.
            return Execute<string>(url, HttpMethod.POST, header, "application/json", timeOut, content);
        }
        #endregion

        /// <summary>
        /// 同步发送Http请求
        /// </summary>
        public static T Execute<T>(string url, HttpMethod httpMethod, Dictionary<string, string> header, string contentType, int? timeOut, object content)
        {
            // Delegates with isCompress false, so the body is sent uncompressed.
            return Execute<T>(url, httpMethod, header, contentType, timeOut, content, false);
        }

        /// <summary>
        /// 同步发送Http请求
        /// </summary>
        /// <param name="isCompress">是否对请求Body进行压缩</param>
        public static T Execute<T>(string url, HttpMethod httpMethod, Dictionary<string, string> header, string contentType, int? timeOut, object content, bool isCompress)
        {
            // This default(T) is what the method returns when the response is not an
            // HttpWebResponse.
            T ret = default(T);
            // new Uri throws for a malformed or relative url before any request is created.
            Uri requestUri = new Uri(url);
            HttpWebRequest request = (HttpWebRequest)HttpWebRequest.Create(requestUri);

            request.UserAgent = GetClientUserAgent();
            request.Method = httpMethod.ToString();
            // Example: a null timeOut gives 60000 ms from TimeOut, while a timeOut of 5000 gives 5
            // seconds.
            request.Timeout = timeOut ?? TimeOut;
            request.KeepAlive = true;
            // A null, empty or whitespace contentType falls back to
            // application/x-www-form-urlencoded.
            request.ContentType = ObjectUtils.IsNullOrEmptyOrWhiteSpace(contentType) ? _contentType : contentType;
            // Lets the framework inflate gzip or deflate responses, and advertises both encodings
            // in Accept-Encoding.
            request.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;

            if (header != null && header.Count > 0)
            {
                foreach (var item in header)
                {
                    // HttpWebRequest header collections throw ArgumentException for restricted
                    // headers such as Content-Type or User-Agent, so those cannot be supplied
                    // through header.
                    request.Headers.Add(item.Key, item.Value);
                }
            }

            if (requestUri.Scheme.Equals("https", StringComparison.OrdinalIgnoreCase))
            {
                // Only https requests get a client certificate; SetClientCertificates decides
                // where it comes from.
                request.SetClientCertificates();
            }

            MemoryStream memoryStream = null;
            GZipStream gzipStream = null;
            byte[] contentBytes = null;

            // Only POST sends a body. For GET, contentBytes stays null and nothing is written to
            // the request stream.
            if (httpMethod == HttpMethod.POST)
            {
                // content must be a string, which is encoded as UTF-8, or a byte[]; any other type
                // throws InvalidCastException at the cast.
                if (content is string)
                {
                    contentBytes = Encoding.UTF8.GetBytes((string)content);
                }
                else
                {
                    contentBytes = (byte[])content;
                }

                if (isCompress)
                {

                    // Flags the compressed body through a custom CompressType header;
                    // Content-Encoding is left unset.
                    request.Headers["CompressType"] = "gzip";

                    memoryStream = new MemoryStream();
                    gzipStream = new GZipStream(memoryStream, CompressionMode.Compress);
                    gzipStream.Write(contentBytes, 0, contentBytes.Length);
                    // The GZipStream has to be closed before ToArray so that its final block and
                    // footer reach memoryStream. Closing it also closes memoryStream, but ToArray
                    // still works on a closed MemoryStream.
                    gzipStream.Close();

                    contentBytes = memoryStream.ToArray();
                }

                // ContentLength is the length actually sent, which is the compressed size when
                // isCompress is true.
                request.ContentLength = contentBytes.Length;
            }

            Stream stream = null;
            HttpWebResponse response = null;
            // Buffers the whole response body in memory before it is decoded or returned.
            memoryStream = new MemoryStream();
            StreamReader sr = null;
            Stream zipStream = null;
            gzipStream = null;
            DeflateStream dflStream = null;
            try
            {
                if (contentBytes != null)
                {
                    // The body is written and the stream closed before GetResponse, which is the
                    // call that completes the exchange.
                    stream = request.GetRequestStream();
                    stream.Write(contentBytes, 0, contentBytes.Length);
                    stream.Close();
                }

                // GetResponse throws WebException on error status codes and timeouts. The catch
                // rethrows it unchanged once the finally cleanup has run.
                response = request.GetResponse() as HttpWebResponse;
                if (response == null)
                {
                    return ret;
                }

                zipStream = response.GetResponseStream();
                // A gzip or deflate Content-Encoding is inflated here, and no encoding copies the
                // body as is. Any other encoding leaves sr null and memoryStream empty, so a
                // string result is null and a byte[] result is an empty array.
                if (!string.IsNullOrWhiteSpace(response.ContentEncoding))
                {
                    switch (response.ContentEncoding.ToLower())
                    {
                        case "gzip":
                            gzipStream = new GZipStream(zipStream, CompressionMode.Decompress);
                            gzipStream.CopyTo(memoryStream);
                            // Rewinds so the reader starts at the first decoded byte.
                            memoryStream.Seek(0, SeekOrigin.Begin);
                            sr = new StreamReader(memoryStream, Encoding.UTF8);
                            break;
                        case "deflate":
                            dflStream = new DeflateStream(zipStream, CompressionMode.Decompress);
                            dflStream.CopyTo(memoryStream);
                            memoryStream.Seek(0, SeekOrigin.Begin);
                            sr = new StreamReader(memoryStream, Encoding.UTF8);
                            break;
                        default:
                            break;
                    }
                }
                else
                {
                    zipStream.CopyTo(memoryStream);
                    memoryStream.Seek(0, SeekOrigin.Begin);
                    sr = new StreamReader(memoryStream, Encoding.UTF8);
                }

                if (typeof(T) == typeof(string))
                {
                    // Text is always decoded as UTF-8, whatever charset the response declares.
                    ret = (T)((object)(sr == null ? null : sr.ReadToEnd()));
                }
                else
                {
                    // ToArray copies the buffered bytes, so the result stays valid after
                    // memoryStream is disposed below.
                    ret = (T)((object)memoryStream.ToArray());
                }
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                // Cleanup runs on both success and failure. Disposing a decompression wrapper also
                // closes the response stream it wraps.
                if (dflStream != null)
                {
                    dflStream.Dispose();
                }

                if (gzipStream != null)
                {
                    gzipStream.Dispose();
                }

                if (memoryStream != null)
                {
                    memoryStream.Dispose();
                }

                if (zipStream != null)
                {
                    zipStream.Dispose();
                }

                zipStream = null;
                response = null;
                request = null;
            }
            return ret;
        }

        /// <summary>
        /// 异步发送Http请求
        /// </summary>
        /// <param name="isCompress">是否对请求Body进行压缩</param>
        public static void ExecuteAsync(string url, HttpMethod httpMethod, Dictionary<string, string> header, string contentType, int? timeOut, object content, bool isCompress, Action<byte[]> respFunc)
        {
            // Computed once because the same value serves as the request timeout and as the wait
            // limit for the abort registered below.
            int requestTimeout = timeOut ?? TimeOut;
            Uri requestUri = new Uri(url);
            HttpWebRequest request = (HttpWebRequest)HttpWebRequest.Create(requestUri);

            request.UserAgent = GetClientUserAgent();
            request.Method = httpMethod.ToString();
            request.Timeout = requestTimeout;
            request.KeepAlive = true;
            request.ContentType = ObjectUtils.IsNullOrEmptyOrWhiteSpace(contentType) ? _contentType : contentType;
            request.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;

            if (header != null && header.Count > 0)
            {
                foreach (var item in header)
                {
                    request.Headers.Add(item.Key, item.Value);
                }
            }

            if (requestUri.Scheme.Equals("https", StringComparison.OrdinalIgnoreCase))
            {
                request.SetClientCertificates();
            }

            MemoryStream memoryStream = null;
            GZipStream gzipStream = null;
            byte[] contentBytes = null;
            // The body is built, optionally gzipped and sized exactly as in Execute, and only POST
            // carries one.
            if (httpMethod == HttpMethod.POST)
            {
                if (content is string)
                {
                    contentBytes = Encoding.UTF8.GetBytes((string)content);
                }
                else
                {
                    contentBytes = (byte[])content;
                }

                if (isCompress)
                {
                    request.Headers["CompressType"] = "gzip";

                    memoryStream = new MemoryStream();
                    gzipStream = new GZipStream(memoryStream, CompressionMode.Compress);
                    gzipStream.Write(contentBytes, 0, contentBytes.Length);
                    gzipStream.Close();

                    contentBytes = memoryStream.ToArray();
                }

                request.ContentLength = contentBytes.Length;
            }

            Stream stream = null;
            if (contentBytes != null)
            {
                // The body is written synchronously on the calling thread before the asynchronous
                // part begins.
                stream = request.GetRequestStream();
                stream.Write(contentBytes, 0, contentBytes.Length);
                stream.Close();
            }

            // Carries the request, callback and per-call event to ResponseCallback, which also
            // stores the response in it.
            RequestState state = new RequestState();
            state.request = request;
            state.respFunc = respFunc;
            // Each call gets its own unsignalled event, so the WaitOne below blocks until this
            // response has been handled.
            state.allDone = new ManualResetEvent(false);
            // BeginGetResponse returns at once; ResponseCallback runs when the response arrives or
            // the request fails.
            IAsyncResult result = request.BeginGetResponse(ResponseCallback, state);

            //超时处理
            ThreadPool.RegisterWaitForSingleObject(
                    result.AsyncWaitHandle,
                    (waitState, timedOut) =>
                    {
                        // timedOut is true only when AsyncWaitHandle stays unsignalled for
                        // requestTimeout ms, and the registration fires just once. Aborting makes
                        // EndGetResponse throw inside ResponseCallback, which still sets allDone,
                        // so the WaitOne below returns.
                        if (timedOut)
                        {
                            HttpWebRequest req = waitState as HttpWebRequest;
                            if (req != null)
                            {
                                req.Abort();
                            }
                        }
                    },
                    request,
                    requestTimeout,
                    true);

            // Blocks the caller until ResponseCallback's finally sets the event, so the method
            // returns only after respFunc has run or the failure has been logged.
            state.allDone.WaitOne();
            state.allDone.Close();

            // The compression buffers are released only after the wait.
            if (memoryStream != null)
            {
                memoryStream.Dispose();
            }

            if (gzipStream != null)
            {
                gzipStream.Dispose();
            }
            // The response that ResponseCallback stored is closed here, after the callback has
            // finished with its stream.
            if (state.response != null)
            {
                state.response.Close();
            }
        }

        /// <summary>
        /// Completes the request started in ExecuteAsync: it reads and inflates the response body
        /// into memory, passes the bytes to respFunc and, whatever happens, signals the waiting
        /// caller.
        /// </summary>
        private static void ResponseCallback(IAsyncResult asyncResult)
        {
            MemoryStream memoryStream = new MemoryStream();
            Stream zipStream = null;
            GZipStream gzipStream = null;
            DeflateStream dflStream = null;
            // AsyncState is the RequestState passed to BeginGetResponse.
            RequestState state = (RequestState)asyncResult.AsyncState;
            try
            {
                HttpWebRequest request = state.request;
                // This throws WebException on an error status or an aborted request. respFunc then
                // never runs, but the finally block still sets the call's event.
                state.response = (HttpWebResponse)request.EndGetResponse(asyncResult);

                zipStream = state.response.GetResponseStream();
                if (!string.IsNullOrWhiteSpace(state.response.ContentEncoding))
                {
                    switch (state.response.ContentEncoding.ToLower())
                    {
                        // Unlike Execute, no rewind is needed, because ToArray returns the whole
                        // buffer whatever the position.
                        case "gzip":
                            gzipStream = new GZipStream(zipStream, CompressionMode.Decompress);
                            gzipStream.CopyTo(memoryStream);
                            break;
                        case "deflate":
                            dflStream = new DeflateStream(zipStream, CompressionMode.Decompress);
                            dflStream.CopyTo(memoryStream);
                            break;
                        // An unrecognised Content-Encoding copies nothing, so respFunc receives an
                        // empty array.
                        default:
                            break;
                    }
                }
                else
                {
                    zipStream.CopyTo(memoryStream);
                }

                if (state.respFunc != null)
                {
                    // respFunc runs on the callback thread while the ExecuteAsync caller is still
                    // blocked. Any exception it throws is caught and logged below rather than
                    // reaching that caller.
                    state.respFunc(memoryStream.ToArray());
                }
            }
            catch (Exception ex)
            {
                Logger.Error("HttpUtil", "Fail to get async response", ex);
            }
            finally
            {
                if (dflStream != null)
                {
                    dflStream.Dispose();
                }
                if (gzipStream != null)
                {
                    gzipStream.Dispose();
                }
                if (memoryStream != null)
                {
                    memoryStream.Dispose();
                }
                if (zipStream != null)
                {
                    zipStream.Dispose();
                }
                zipStream = null;
                // This must stay in finally, because if the event were not set on failure,
                // ExecuteAsync would wait forever.
                state.allDone.Set();
            }
        }

        /// <summary>
        /// Attaches a client certificate: a .cer file located by GetCerFile takes priority;
        /// otherwise the current user's personal store is searched.
        /// </summary>
        private static void SetClientCertificates(this HttpWebRequest request)
        {
            string certFile = GetCerFile();
            if (File.Exists(certFile))
            {
                var cert = new X509Certificate(certFile);
                request.ClientCertificates.Add(cert);
            }
            else
            {
                // With an empty store, no certificate is attached and the request goes out without
                // one.
                X509Store store = new X509Store(StoreName.My);
                store.Open(OpenFlags.ReadOnly);
                // A store holding exactly one certificate supplies it directly.
                if (store.Certificates.Count == 1)
                {
                    request.ClientCertificates.Add(store.Certificates[0]);
                }
                else if (store.Certificates.Count > 0)
                {
                    // With several, a currently valid certificate whose subject name contains the
                    // machine name is added first if one exists, and the store's first certificate
                    // is then added as well.
                    var certs = store.Certificates.Find(X509FindType.FindBySubjectName, Environment.MachineName, true);

                    //存在与机器名相同的证书
                    if (certs.Count > 0)
                    {
                        request.ClientCertificates.Add(certs[0]);
                    }

                    request.ClientCertificates.Add(store.Certificates[0]);
                }
                store.Close();
            }
        }
        /// <summary>
        /// 获取客户端证书文件路径
        /// </summary>
        private static string GetCerFile()
        {
            string certFile = "";
            // Interactive processes look in the base directory and then its parent;
            // non-interactive ones look in the base directory and then its App_Data subfolder.
            // Example: base C:\App\bin\ on machine SRV01 checks SRV01.cer and AlleTraCert.cer in
            // C:\App\bin, then the same two names in C:\App.
            if (Environment.UserInteractive)
            {
                certFile = TryToGetCerFile(AppDomain.CurrentDomain.BaseDirectory);

                if (!File.Exists(certFile))
                {
                    certFile = TryToGetCerFile(new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory).Parent.FullName);
                }
            }
            else
            {
                certFile = TryToGetCerFile(AppDomain.CurrentDomain.BaseDirectory);
                if (!File.Exists(certFile))
                {
                    certFile = TryToGetCerFile(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "App_Data"));
                }
            }
            // The returned path may not exist, so SetClientCertificates checks File.Exists before
            // loading it.
            return certFile;
        }

        /// <summary>
        /// 尝试从目录中获取客户端证书文件
        /// </summary>
        private static string TryToGetCerFile(string dirName)
        {
            // Prefers <MachineName>.cer. Otherwise it returns the AlleTraCert.cer path in the same
            // directory without checking that it exists.
            string certFile = Path.Combine(dirName, string.Format("{0}.cer", Environment.MachineName));

            if (File.Exists(certFile))
            {
                return certFile;
            }
            else
            {
                certFile = Path.Combine(dirName, "AlleTraCert.cer");
            }
            return certFile;
        }

        /// <summary>
        /// Gets the client user agent.
        /// </summary>
        /// <returns>User agent string.</returns>
        private static string GetClientUserAgent()
        {
            // A fixed browser-style string with this assembly's full name (name, version, culture,
            // public key token) inserted; it is rebuilt on every call.
            string userAgent = string.Format(
                "Mozilla/5.0 (compatible; MSIE 9.0; Windows NT 6.123; WOW64; Trident/5.0; .NET4.0E; Kingdee/{0} MANM)", typeof(HttpUtil).Assembly.FullName);
            return userAgent;
        }

        /// <summary>
        /// Per-call state shared by ExecuteAsync, which fills request, respFunc and allDone, and
        /// ResponseCallback, which sets response and signals allDone.
        /// </summary>
        private class RequestState
        {
            public HttpWebRequest request;
            public HttpWebResponse response;
            public Action<byte[]> respFunc;
            public ManualResetEvent allDone;
        }
    }
}
