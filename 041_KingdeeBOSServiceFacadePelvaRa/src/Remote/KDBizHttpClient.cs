/*
 * Sends one HTTP POST carrying a JSON envelope and returns the reply text. SyncRequest does this
 * blocking. AsyncRequest chains three steps instead: the request stream, the body written in
 * GetAsyncRequest, and the response read in GetAsyncResponse, which ends in the callback. The
 * envelope holds fixed fields plus each constructor parameter as ap0, ap1 and so on. With
 * compression on, each parameter is serialized, zipped and Base64-encoded, and the reply is
 * decoded the same way in reverse. Url must be set before sending, since the constructor stores
 * only the host and the parameters. Cookie containers sit in a static table keyed by host, so
 * cookies added by TryAddCookie reach later requests from any instance to that host.
 */
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using Kingdee.BOS.ServiceFacade;
using Kingdee.BOS.Util;


namespace Kingdee.BOS.ServiceFacade.PelvaRa.Remote
{
    /// <summary>
    /// Webapi http 请求帮助类
    /// </summary>
    public class KDBizHttpClient
    {
        private static ConcurrentDictionary<string, CookieContainer> Cookies =
            new ConcurrentDictionary<string, CookieContainer>();

        /// <summary>
        /// 客户端的网址,如:http://localhost:20000/AlleTra/
        /// </summary>
        private string HostUrl { get; set; }
        /// <summary>
        /// 是否压缩
        /// </summary>
        private bool IsCompressed { get; set; }
        /// <summary>
        /// 是否使用GZIP进行压缩，顾名思义，默认不是使用GZIP的
        /// </summary>
        private bool IsGzip { get; set; }
        /// <summary>
        /// 请求的地址，如 "http://localhost:20000/AlleTra/Kingdee.BOS.ServiceFacade.ServicesStub.BizTipsInfosService.SaveRemoteBizTipsInfos.common.kdsvc";
        /// </summary>
        public string Url { get; set; }
        /// <summary>
        /// 参数数组
        /// </summary>
        private List<object> _params = new List<object>();
        /// <summary>
        /// 新的构造函数，直接结合参数
        /// </summary>
        /// <param name="hostUrl">请求地址</param>
        /// <param name="paras">参数数组</param>
        /// <param name="compressed">是否压缩，默认为True</param>
        public KDBizHttpClient(string hostUrl, List<Object> paras, bool compressed = true)
        {
            // This one flag controls both how parameters are encoded and whether the reply is
            // decompressed.
            this.IsCompressed = compressed;
            this.HostUrl = hostUrl;
            // Keeps the caller's list itself, not a copy, so PutParam also grows the caller's
            // list, and later changes to that list change what is sent.
            this._params = paras;
        }

        /// <summary>
        /// 添加请求参数
        /// </summary>
        /// <param name="obj">请求的参数</param>
        public void PutParam(Object obj)
        {
            // Appends after the existing parameters, so the new one becomes the next apN in the
            // envelope.
            _params.Add(obj);
        }

        #region 日志处理
        internal static void WriteLog(string subSystem, string message, Exception ex)
        {
            try
            {
                // Writes one Info line shaped as "subSystem.message info.". Any exception from the
                // logger is swallowed, so logging cannot break a request.
                Logger.Info(subSystem, string.Format("{0}.{1} info.",subSystem,message));
            }
            catch (Exception)
            {

            }
        }

        internal static void WriteLogError(string subSystem, string message, Exception ex)
        {
            try
            {
                // With ex null, all three parts are empty. Without an inner exception, the inner
                // message is empty and the stack is the outer one's. With an inner exception, both
                // message and stack come from it.
                var errorMessage = ex == null ? string.Empty : (ex.InnerException == null ? string.Empty : ex.InnerException.Message);
                var errorStack = ex == null ? string.Empty : (ex.InnerException == null ? ex.StackTrace : ex.InnerException.StackTrace);
                var exMessage = ex == null ? string.Empty : ex.Message;
                // Example: message "Save failed" and ex "Timeout" with no inner exception give
                // "Save failed Timeout  -- <outer stack>", with two spaces where the inner message
                // would be.
                Kingdee.BOS.Log.Logger.Info(subSystem, string.Format("{0} {1} {2} -- {3}", message, exMessage, errorMessage, errorStack));
            }
            catch (Exception)
            {
            }
        }

        #endregion
        /// <summary>
        /// 同步请求，返回结果可能是一个空的字符串
        /// </summary>
        /// <returns></returns>
        public string SyncRequest()
        {
            string retStr = string.Empty;
            try
            {
                HttpWebRequest request = Util.WebRequestHelper.Create(this.Url);

                //发送请求和读取返回信息
                request.Method = "POST";
                request.ContentType = "text/json";

                // The container is looked up by HostUrl, not by Url, so cookies registered at
                // login for the host apply to every operation under it.
                request.CookieContainer = this.GetOrAddCookie();
                // 600000 ms is 10 minutes for this blocking call.
                request.Timeout = 600000;

                using (Stream requestStream = request.GetRequestStream())
                {
                    JSONObject dt = new JSONObject();
                    dt.Add("nonce", "");
                    dt.Add("format", 1);
                    dt.Add("useragent", "ApiClient");
                    dt.Add("compressed", IsCompressed);
                    // rid is the hash code of a fresh GUID string, written as a decimal string. It
                    // varies per request but is not unique by construction.
                    dt.Add("rid", Guid.NewGuid().ToString().GetHashCode().ToString());
                    for (int i = 0; i < _params.Count; i++)
                    {
                        var obj = _params[i];
                        if (IsCompressed)
                        {
                            // With compression on, each parameter becomes a Base64 string of its
                            // zipped JSON, not a nested object.
                            obj = Compress(obj, IsGzip);
                        }
                        // Names follow list position: the first parameter is ap0, the second ap1.
                        string parName = string.Format("ap{0}", i);
                        dt.Add(parName, obj);
                    }

                    // The client's local time at the moment the envelope is built.
                    dt.Add("timestamp", DateTime.Now);
                    dt.Add("v", "1.0");
                    // Filled from SignRequest each time a body is built.
                    dt.Add("sign", SignRequest());

                    // The whole envelope is serialized once and written as UTF-8 bytes.
                    string requestJsonStr = dt.ToString();
                    
                    var bs = Encoding.UTF8.GetBytes(requestJsonStr);
                    requestStream.Write(bs, 0, bs.Length);
                    requestStream.Flush();
                }
                //读取返回信息 
                using (var response = request.GetResponse())
                {
                    using (Stream responseStream = response.GetResponseStream())
                    {
                        using (StreamReader reader = new StreamReader(responseStream, Encoding.UTF8))
                        {
                            // ValidateResult runs on the raw text before any decompression.
                            retStr = ValidateResult(reader.ReadToEnd());
                        }
                        if (IsCompressed)
                        {
                            // With compression on, the reply must be Base64 of zipped UTF-8 text,
                            // or Decompress throws and the catch below handles it.
                            retStr = Decompress(retStr, IsGzip);
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                // retStr starts empty, so a failure before the reply is read returns empty string.
                WriteLog("Kingdee.BOS.ServiceFacade.PelvaRa.Remote.KDBizHttpClient","SyncRequest", ex);
            }

            return retStr;
        }

        /// <summary>
        /// 异步请求
        /// </summary>
        /// <param name="callback"></param>
        public void AsyncRequest(Action<string> callback)
        {
            try
            {
                HttpWebRequest request = Util.WebRequestHelper.Create(this.Url);

                //发送请求和读取返回信息
                request.Method = "POST";
                request.ContentType = "text/json";

                request.CookieContainer = this.GetOrAddCookie();

                // The callback travels in the closure. The request travels as async state, which
                // GetAsyncRequest reads back.
                AsyncCallback roundTripFuncAsyncCallback = (aret) => { GetAsyncRequest(aret, callback); };

                // The timeout set in SyncRequest is not set on this path.
                request.BeginGetRequestStream(roundTripFuncAsyncCallback, request);
            }
            catch (Exception ex)
            {
                // Starting failed, so the caller is answered at once with empty string.
                DoCallback(callback,string.Empty);
                WriteLog("Kingdee.BOS.ServiceFacade.PelvaRa.Remote.KDBizHttpClient","AsyncRequest", ex);
            }
        }

        private void GetAsyncRequest(IAsyncResult aRet, Action<string> callback)
        {
            // Without a request in the async state, the method does nothing and the callback is
            // not invoked.
            HttpWebRequest request = aRet == null ? null : aRet.AsyncState as HttpWebRequest;
            if (request != null)
            {
                try
                {
                    using (Stream requestStream = request.GetRequestStream())
                    {
                        // Builds the same envelope as SyncRequest, so the two must be kept in
                        // step.
                        JSONObject dt = new JSONObject();
                        dt.Add("nonce", "");
                        dt.Add("format", 1);
                        dt.Add("useragent", "ApiClient");
                        dt.Add("compressed", IsCompressed);
                        dt.Add("rid", Guid.NewGuid().ToString().GetHashCode().ToString());

                        for (int i = 0; i < _params.Count; i++)
                        {
                            var obj = _params[i];
                            if (IsCompressed)
                            {
                                obj = Compress(obj, IsGzip);
                            }
                            dt.Add(string.Format("ap{0}", i), obj);
                        }

                        dt.Add("timestamp", DateTime.Now);
                        dt.Add("v", "1.0");
                        dt.Add("sign", SignRequest());

                        string TimeOut = dt.ToString();
                        var bs = Encoding.UTF8.GetBytes(TimeOut);
                        requestStream.Write(bs, 0, bs.Length);
                        requestStream.Flush();
                    }

                    AsyncCallback onSuccess = (sret) => { GetAsyncResponse(sret,callback); };
                    // Continues the chain: GetAsyncResponse gets the same request back through the
                    // async state.
                    request.BeginGetResponse(onSuccess, request);
                }
                catch (Exception ex)
                {
                    // A failure while writing answers the caller with empty string, and no
                    // response is awaited.
                    DoCallback(callback,string.Empty);
                    WriteLog("Kingdee.BOS.ServiceFacade.PelvaRa.Remote.KDBizHttpClient","GetAsyncRequest", ex);
                }
            }
        }

        private void GetAsyncResponse(IAsyncResult aRet,Action<string> callback)
        {
            // finalString stays empty unless a 200 reply with a body is read and decoded, so on
            // every other outcome the callback sees empty string.
            bool compress = false;
            string finalString = string.Empty;

            HttpWebRequest request = aRet == null ? null : aRet.AsyncState as HttpWebRequest;
            if (request != null)
            {
                HttpWebResponse response = null;
                try
                {
                    // EndGetResponse throws a WebException for error statuses. That lands in the
                    // catch, and the callback still runs from finally.
                    using (response = (HttpWebResponse)request.EndGetResponse(aRet))
                    {
                        string retStr = string.Empty;

                        // Only a 200 status gets read, unless Content-Length is zero. A length of
                        // -1, which means unknown, is read as well.
                        Boolean resSuccess = response.StatusCode == HttpStatusCode.OK;

                        if (resSuccess)
                        {
                            if (response.ContentLength == 0)
                            {
                                retStr = string.Empty;
                            }
                            else
                            {
                                using (Stream responseStream = response.GetResponseStream())
                                {
                                    using (StreamReader reader = new StreamReader(responseStream, Encoding.UTF8))
                                    {
                                        retStr = ValidateResult(reader.ReadToEnd());
                                    }
                                }
                                if (IsCompressed)
                                {
                                    // The reply is decoded with the same zip-then-Base64 scheme
                                    // used for request parameters.
                                    finalString = Decompress(retStr, compress);
                                }
                                else
                                {
                                    finalString = retStr;
                                }
                            }
                        }
                        response.Close();//必须显示关闭，不然会导致服务器资源一直被占用
                    }
                }
                catch (Exception ex)
                {
                    WriteLog("Kingdee.BOS.ServiceFacade.PelvaRa.Remote.KDBizHttpClient","GetAsyncResponse", ex);
                }
                finally
                {
                    // finally ensures that the callback runs for any request taken from the async
                    // state, whether reading succeeded or failed.
                    DoCallback(callback, finalString);
                }
            }
        }

        private static void DoCallback(Action<string> callback, string ret)
        {
            try
            {
                // A null callback throws here and is logged like any other callback failure.
                callback(ret);
            }
            catch (Exception ex)
            {
                // The same log label is used whichever path called DoCallback.
                WriteLog("Kingdee.BOS.ServiceFacade.PelvaRa.Remote.KDBizHttpClient","GetAsyncResponse.callback",ex);
            }
        }

        /// <summary>
        /// 压缩字符串，混淆，主要防止出现特殊字符之类的，导致传输问题
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="isGzip"></param>
        /// <returns></returns>
        private static string Compress(object dt, bool isGzip = false)
        {
            // isGzip chooses between the two compression proxies. With the default false, the zip
            // proxy is used.
            ICompressProxy cp = isGzip ? (ICompressProxy)new KDGZipProxy() : new KDZipProxy();
            // The steps run in order: serialize any object to JSON text, take its UTF-8 bytes,
            // compress them, and Base64-encode the result so it embeds in the JSON envelope as
            // plain text.
            string dts = KDObjectConverter.SerializeObject(dt);
            var bts = Encoding.UTF8.GetBytes(dts);
            var ct = cp.Compress(bts);
            string comstr = new Base64Encoder(Encoding.UTF8).Encoding(ct);
            return comstr;
        }

        /// <summary>
        /// 解压缩混淆的字符串
        /// </summary>
        /// <param name="comstr"></param>
        /// <param name="isGzip"></param>
        /// <returns></returns>
        private static string Decompress(string comstr, bool isGzip = false)
        {
            // Exact reverse of Compress: Base64 decode, uncompress, then UTF-8 decode. The isGzip
            // value must match the one used when compressing.
            ICompressProxy cp = isGzip ? (ICompressProxy)new KDGZipProxy() : new KDZipProxy();
            var bytes = new Base64Encoder(Encoding.UTF8).Decoding(comstr);
            var normalBytes = cp.Uncompress(bytes);
            string result = Encoding.UTF8.GetString(normalBytes, 0, normalBytes.Length);
            return result;
        }

        private CookieContainer GetOrAddCookie()
        {
            var hostUrl = HostUrl;
            return GetOrAddCookie(hostUrl);
        }
        private static CookieContainer GetOrAddCookie(string hostUrl)
        {
            CookieContainer cookieContainer=null;
            try
            {
                var hurl = string.IsNullOrWhiteSpace(hostUrl) ? "default" : hostUrl.ToUpperInvariant();

                // A container is created and registered only when none exists for the key.
                if (!Cookies.TryGetValue(hurl, out cookieContainer))
                {
                    cookieContainer = new CookieContainer();
                    Cookies[hurl] = cookieContainer;
                }
            }
            catch (Exception)
            {
                // On any failure a fresh container is returned without being stored, so cookies
                // put in it are not seen by later requests.
                cookieContainer = new CookieContainer();
            }
            return cookieContainer;
        }

        internal static bool TryAddCookie(string hostUrl, string aspNetSid, string kdsid)
        {
           bool ret= false;
            try
            {
                CookieContainer cookieContainer = GetOrAddCookie(hostUrl);
                // Cookies are added only to an empty container, so once any cookie exists for the
                // host, later session ids are not written.
                if (cookieContainer.Count == 0)
                {
                    var hUrl = string.IsNullOrWhiteSpace(hostUrl) ? "" : hostUrl;
                    // A URL that Uri cannot parse throws here. The catch returns false and nothing
                    // is added.
                    var url = new Uri(hUrl);
                    // The cookies are scoped to the host URL's Uri, so requests built under that
                    // path send them back.
                    cookieContainer.Add(url, NewCookie("ASP.NET_SessionId", aspNetSid));
                    cookieContainer.Add(url, NewCookie("kdservice-sessionid", kdsid));
                    ret = true;
                }
            }
            catch (Exception)
            {
                ret = false;
            }
            // True only when both cookies were added to a container that was empty before.
            return ret;
        }

        private static Cookie NewCookie(string key,string value)
        {
            // Plain name-value cookie. Its domain and path come from the Uri given to
            // CookieContainer.Add.
            Cookie ck = new Cookie(key, value);
            return ck;
        }

        /// <summary>
        /// 对请求进行签名
        /// </summary>
        /// <returns></returns>
        private string SignRequest()
        {
            //签名为接下来采用不同的Http框架实现铺平道路
            return "";
        }
        /// <summary>
        /// 验证响应的数据
        /// </summary>
        /// <param name="responseText"></param>
        private static string ValidateResult(string responseText)
        {
            if (!string.IsNullOrWhiteSpace(responseText) && responseText.StartsWith("response_error:"))
            {
                responseText.TrimStart("response_error:".ToCharArray());
                //返回的数据不是一个正确的JSON格式,原封不动返回
            }
            return responseText;

        }
    }


}
