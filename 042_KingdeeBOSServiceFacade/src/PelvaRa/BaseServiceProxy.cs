/*
 * Sends remote service calls from a .NET client. Each entry point builds a KDServiceRequest from
 * the proxy's current settings and hands it to this proxy's PelvaRa client. The call either runs
 * once, synchronously or with a callback, or starts as a begin request and is then polled until
 * the server reports the task finished. Subclasses supply ServiceName and may adjust each request
 * in OnAfterCreateRequest before a CSRF token is attached. Polling forwards progress to a
 * QueryCallback, and a failure is either thrown or reported as a finished, faulted result. Static
 * helpers turn a string reply, possibly compressed, into a typed object.
 */
using System;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using Kingdee.BOS;
using Kingdee.BOS.Util;
using System.IO;
using Kingdee.BOS.ServiceFacade.BrariRia;
using Kingdee.BOS.JSON;
using System.Threading;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm;
using System.ComponentModel;
using System.Diagnostics;

namespace Kingdee.BOS.ServiceFacade.PelvaRa
{
    /// <summary>
    /// <para>描述：远程服务代理基类</para>
    /// <para>功能：实现跨层调用相关服务，只针对.net客户端</para>
    /// <para>返回结果类型</para>
    /// <para>支持异步查询</para>
    /// </summary>
    public class BaseServiceProxy
    {
        /// <summary>
        /// Backing value for HostURL; while it is empty, the global service site is used instead.
        /// </summary>
        private string hostURL = "";
        /// <summary>
        /// Builds a new UTF-8 JSON serializer on every access; nothing is cached.
        /// </summary>
        protected ISerializerProxy JsonProxy => SerializerManager.Create(MessageFormats.Json, Encoding.UTF8, false, "");

        /// <summary>
        /// While no host is set, each get reads the global ServiceClientConfig.KDServiceSite again,
        /// so a later change of the global site still reaches this proxy.
        /// </summary>
        public string HostURL
        {
            get
            {
                if (string.IsNullOrEmpty(hostURL))
                {
                    return ServiceClientConfig.KDServiceSite;
                }
                return hostURL;
            }
            set => this.hostURL = value;
        }

        [Browsable(false)]
        public bool URLFormEncode { get; set; }

        public MessageFormats Format { get; set; }

        public SessionModel SessionModel { get; set; }

        public bool Compressed { get; set; }

        public bool CompressedApk { get; set; }

        public bool EnabledInputKingdeeXML
        {
            get
            {
                return SerializerManager.EnabledInputKingdeeXML;
            }
        }


        public bool Stateless { set; get; }

        protected TimeSpan TimeOut { get; set; }

        /// <summary>
        /// Every request from this proxy goes through this one client instance, and the session
        /// helpers below query the same instance.
        /// </summary>
        private PelvaRa client = new PelvaRa();

        /// <summary>
        /// Subclasses must override this; building a request on the base value throws
        /// NotImplementedException inside CreateRequest.
        /// </summary>
        protected virtual string ServiceName => throw new NotImplementedException();

        public bool DirectThrowException { get; set; }

        /// <summary>
        /// Defaults are read from SerializerManager once, at construction, so later changes to
        /// those global settings do not reach an existing proxy. All of these properties are copied
        /// onto each request in CreateRequest, so a change affects only calls made afterwards.
        /// </summary>
        public BaseServiceProxy()
        {
            Format = SerializerManager.GetRpcFormat();
            SessionModel = SessionModel.PerClient;
            Compressed = SerializerManager.EnabledHttpCompressed;
            CompressedApk = SerializerManager.EnabledCompressedApk;
            URLFormEncode = true;
        }

        /// <summary>
        /// Copies only host, compression and statelessness onto the other proxy; its Format,
        /// SessionModel, TimeOut, URLFormEncode and DirectThrowException stay as they were.
        /// </summary>
        protected void InitProxyPara(BaseServiceProxy proxy)
        {
            proxy.HostURL = HostURL;
            proxy.Compressed = Compressed;
            proxy.CompressedApk = CompressedApk;
            proxy.Stateless = Stateless;
        }

        #region 真正的同异步查询方法，返回值类型可能不同

        /// <summary>
        /// 内部异步调用方法
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="method"></param>
        /// <param name="callback"></param>
        /// <param name="args"></param>
        [DebuggerHidden]
        protected void ExecuteServiceAsync<T>(string method, Action<AsyncResult<T>> callback, params object[] args)
        {
            // Request settings are captured here, so changing proxy properties after this call
            // does not affect the pending request.
            var asyncRequest = CreateRequest(method, args);
            this.client.ExecuteAsync<T>(asyncRequest, callback);
        }


        /// <summary>
        /// 内部异步调用方法
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="method"></param>
        /// <param name="callback"></param>
        /// <param name="args"></param>
        [Obsolete("该方法已过期，请使用ExecuteServiceAsync")]
        [DebuggerHidden]
        protected void ExecuteService<T>(string method, Action<T> callback, params object[] args)
        {
            var asyncRequest = CreateRequest(method, args);
            this.client.ExecuteAsync<T>(asyncRequest, callback);
        }

        [DebuggerHidden]
        protected bool IsCanConnect(string method, params object[] args)
        {
            // Builds a full request, CSRF token included, so connectivity is checked with the same
            // settings a real call of this method would use.
            var req = CreateRequest(method, args);
            return client.IsCanConnect(req);
        }

        [DebuggerHidden]
        protected T ExecuteService<T>(string method, params object[] args)
        {
            var req = CreateRequest(method, args);
            return client.Execute<T>(req);
        }

        /// <summary>
        /// 创建KDServiceRequest
        /// </summary>
        /// <param name="method"></param>
        /// <param name="args"></param>
        /// <param name="queryMethod">查询方法名(使用模式：asyn programing model)</param>
        /// <param name="beginMethod">开始方法名(使用模式：asyn programing model)</param>
        /// <returns></returns>
        private KDServiceRequest CreateRequest(string method, object[] args, string beginMethod = null, string queryMethod = null)
        {
            //初始化请求作用域
            var httpReq = new KDServiceRequest(this.ServiceName, method, beginMethod, queryMethod, args);
            httpReq.SessionModel = this.SessionModel;
            httpReq.Compressed = this.Compressed;
            httpReq.CompressedApk = this.CompressedApk;
            httpReq.URLFormEncode = this.URLFormEncode;
            httpReq.BaseHostURL = this.HostURL;
            httpReq.TimeOut = this.TimeOut;
            httpReq.Format = Format;
            httpReq.Stateless = this.Stateless;
            httpReq.DirectThrowException = this.DirectThrowException;
            // The hook runs after every proxy setting has been copied, so an override can change
            // any of them; CSRFToken is assigned on the next line, so any value set in the hook is
            // overwritten.
            this.OnAfterCreateRequest(httpReq);
            // Empty for every service except the dynamic form service; see GetCSRFToken.
            httpReq.CSRFToken = this.GetCSRFToken(method, args);
            this.DebugStackInfo(method);
            return httpReq;
        }

        protected void DebugStackInfo(string method)
        {

        }

        /// <summary>
        /// Extension point, called once for each request that CreateRequest builds; the base does
        /// nothing.
        /// </summary>
        protected virtual void OnAfterCreateRequest(KDBaseRequest req)
        {

        }

        protected void SetSessionId(string sessionId, string domain)
        {
            // Forwards to this proxy's client. The two getters below look up values by the current
            // HostURL, so changing HostURL changes what they return.
            this.client.SetAspNetSessionId(sessionId, domain);
        }

        protected string GetAWSELB()
        {
            return this.client.GetAWSELB(this.HostURL);
        }

        protected string GetSessionId()
        {
            return this.client.GetAspNetSessionId(this.HostURL);
        }

        #endregion

        #region 底层处理框架，不建议开发人员使用

        /// <summary>
        /// Runs the handler synchronously and parses its string with GetObjectFromJson. Exceptions
        /// thrown by the handler itself are not caught here, unlike parsing errors.
        /// </summary>
        public static T GetObjectFromStrResult<T>(Func<string> handler, string defType)
        {
            T ret = default(T);
            var retStr = handler();
            ret = GetObjectFromJson<T>(retStr, defType);
            return ret;
        }


        /// <summary>
        /// Returns default(T) for a null or blank reply and for any reply that is neither JSON nor
        /// an XML pack.
        /// </summary>
        public static T GetObjectFromJson<T>(string retStr, string defType)
        {
            T ret = default(T);
            try
            {
                if (!string.IsNullOrWhiteSpace(retStr))
                {
                    // A reply with this prefix is treated as Base64 of compressed UTF-8 text. If
                    // decoding or uncompressing fails, the original string is kept and parsed as
                    // it is.
                    if (retStr.StartsWith("eJ"))
                    {
                        try
                        {
                            var unzippedData = System.Text.Encoding.UTF8.GetString(new KDZipProxy().Uncompress(Convert.FromBase64String(retStr)));
                            retStr = unzippedData;
                        }
                        catch (Exception) { }
                    }

                    // For a JSON object or array, the concrete type comes from the class_type key,
                    // with defType passed as the default value.
                    if (retStr.StartsWith("{") || retStr.StartsWith("["))
                    {
                        var retJObj = KDObjectConverter.DeserializeObject<JSONObject>(retStr);

                        string className = string.Empty;
                        retJObj.TryGetValue<string>("class_type", defType, out className);

                        if (!string.IsNullOrWhiteSpace(className))
                        {
                            var targetType = Type.GetType(className);
                            // A type that resolves but cannot be assigned to T is skipped, leaving
                            // default(T). A name that does not resolve still goes to the
                            // deserializer, with a null type.
                            if (targetType == null || typeof(T).IsAssignableFrom(targetType))
                            {
                                var obj = KDObjectConverter.DeserializeObject(retStr, targetType);
                                ret = (T)obj;
                            }
                        }
                    }
                    else if (retStr.StartsWith("<KingdeeXMLPack"))
                    {
                        // XML pack replies are deserialized as object and then cast to T; a failed
                        // cast throws and is caught below.
                        ret = (T)new XmlSerializerProxy(Encoding.UTF8, false).Deserialize(retStr, typeof(object));
                    }
                }
            }
            catch (Exception ex)
            {
                // Every failure, including a bad cast, is logged under defType and yields
                // default(T) instead of throwing.
                Logger.Error("BOS", defType, ex);
            }

            return ret;
        }

        /// <summary>
        /// 异步模式，模拟异步查询
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="callback"></param>
        /// <param name="method"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        [DebuggerHidden]
        protected T ExecuteByQuery<T>(string method, QueryCallback queryCallback, params object[] args)
        {
            // Uses the default begin and query method names and blocks the caller until the task
            // finishes.
            return ExecuteByQuery<T>(method, "BeginQueryImpl", "QueryAsyncResultV9", queryCallback, args);
        }

        /// <summary>
        /// 异步模式，模拟异步查询
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="callback"></param>
        /// <param name="method"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        [DebuggerHidden]
        protected void ExecuteByQuery<T>(string method, Action<AsyncResult<T>> callback, QueryCallback queryCallback, params object[] args)
        {
            // Runs the blocking overload on a BeginInvoke worker, so the caller returns at once.
            // Because the wrapped callback is never null, failures inside that overload are passed
            // to it rather than thrown on the worker.
            Action action = () => { ExecuteByQuery<T>(method, CreateQueryCallback(callback, queryCallback), args); };
            action.BeginInvoke(null, null);
        }


        #region 异步模式，通过轮询方式完成，适用于超长时间请求

        /// <summary>
        /// 异步模式，模拟异步查询
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="callback"></param>
        /// <param name="method"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        [DebuggerHidden]
        private T ExecuteByQuery<T>(string method, string beginMethod = "BeginQueryImpl", string queryMethod = "QueryAsyncResultV9", QueryCallback queryCallback = null, params object[] args)
        {
            // A blank query method falls back to the default, but a blank begin method is passed
            // on as given.
            if (string.IsNullOrWhiteSpace(queryMethod))
                queryMethod = "QueryAsyncResultV9";
            QueryResultInfo queryAsyncResult;
            var rslt = default(T);
            try
            {
                queryAsyncResult = InternalExcuteByQuery(beginMethod, queryMethod, method, queryCallback, args);

                // A faulted or null result leaves default(T). A structured JSON token (an object
                // or array, not a scalar JValue) is re-serialized and deserialized into T; any
                // other value is cast directly.
                if (!queryAsyncResult.IsFaulted && queryAsyncResult.Result != null)
                {
                    if (queryAsyncResult.Result is Newtonsoft.Json.Linq.JToken && !(queryAsyncResult.Result is Newtonsoft.Json.Linq.JValue))
                    {
                        var result = queryAsyncResult.Result.ToString();
                        rslt = KDJsonConverterHelper.Deserialize<T>(result);
                    }
                    else
                    {
                        rslt = (T)queryAsyncResult.Result;
                    }
                }
            }
            catch (Exception ex)
            {
                // The failure becomes a finished, faulted result at 100 percent progress, so the
                // callback sees the same shape as a server-side failure. Without a callback the
                // original exception is rethrown.
                queryAsyncResult = new QueryResultInfo();
                queryAsyncResult.IsFaulted = true;
                queryAsyncResult.FaultedException = new ServiceException(0, ex.Message, ex);
                queryAsyncResult.Status = ExcuteStatus.Finished;
                queryAsyncResult.Message = ex.Message;
                queryAsyncResult.Progress = 100;
                if (queryCallback != null)
                    queryCallback(queryAsyncResult, new ProgressInfo(queryAsyncResult.Progress, queryAsyncResult.Message));
                else
                    throw;
            }
            return rslt;
        }

        /// <summary>
        /// 内部执行方法
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="beginMethod"></param>
        /// <param name="queryMethod"></param>
        /// <param name="doTaskMethod"></param>
        /// <param name="queryCallback"></param>
        /// <param name="p"></param>
        /// <returns></returns>
        private QueryResultInfo InternalExcuteByQuery(string beginMethod, string queryMethod, string doTaskMethod, QueryCallback queryCallback, object[] p)
        {
            // The begin request carries the task method together with the begin and query method
            // names; the first reply tells whether the task has already finished.
            var reqAsync = CreateRequest(doTaskMethod, p, beginMethod, queryMethod);
            var asnyRet = this.client.Execute<QueryResultInfo>(reqAsync);
            //如果方法还未结束，一直等待
            if (asnyRet.Status != ExcuteStatus.Finished)
            {
                // An unfinished task switches to polling, which also sends every later progress
                // record to the callback.
                asnyRet = InternalExcuteByQuery(queryMethod, queryCallback, asnyRet);
            }
            //方法已同步完成
            else
            {
                if (queryCallback != null)
                {
                    // For a task that finished at once, only its first progress record is
                    // reported, or null when there are none.
                    var prg = asnyRet.ProgressInfos == null ? null : asnyRet.ProgressInfos.FirstOrDefault();
                    queryCallback(asnyRet, prg);
                }
            }
            return asnyRet;
        }

        /// <summary>
        /// 内部同步方法调用器--循环调用查询方法，直到方法完成
        /// </summary>
        /// <param name="queryMethod"></param>
        /// <param name="queryCallback"></param>
        /// <param name="asnyRet"></param>
        /// <returns></returns>
        private QueryResultInfo InternalExcuteByQuery(string queryMethod, QueryCallback queryCallback, QueryResultInfo asnyRet)
        {
            // The event starts signaled, so the first poll is sent immediately; after that only
            // the timer sets it.
            AutoResetEvent are = new AutoResetEvent(true);//异常时触发
            // The first tick comes after 1 second, then one every 3 seconds. A poll slower than 3
            // seconds finds the event already set and polls again at once, because an
            // AutoResetEvent holds at most one signal.
            Timer timer = new Timer(this.TimerCallback, are, 1000, 3000);//自重设时间计数器，用于延时或窗口时间触发
            Exception ex = null;
            try
            {
                // Counts consecutive failed polls. It is reset after any successful one, so five
                // failures in a row are needed to abort.
                int err = 0;
                while (true)
                {
                    are.WaitOne();
                    try
                    {
                        // Each poll sends the task id and cancelled flag from the previous reply
                        // to the query method, serialized as one JSON string argument.
                        var req = new QueryInfo()
                        {
                            TaskId = asnyRet.TaskId,
                            Cancelled = asnyRet.Cancelled
                        };
                        var callparam = KDObjectConverter.SerializeObject(req);
                        asnyRet = this.ExecuteService<QueryResultInfo>(queryMethod, callparam);
                        // Every progress record in a reply is passed to the callback in order,
                        // including those in the reply that reports Finished.
                        if (queryCallback != null && asnyRet.ProgressInfos != null)
                        {
                            for (int i = 0; i < asnyRet.ProgressInfos.Count; i++)
                            {
                                queryCallback(asnyRet, asnyRet.ProgressInfos[i]);
                            }
                        }
                        if (asnyRet.Status == ExcuteStatus.Finished)
                        {
                            if (!asnyRet.Successful)
                            {
                                if (asnyRet.FaultedException != null)
                                {
                                    // Prefers the inner exception of the server fault; with no
                                    // fault object, the server message becomes a plain Exception.
                                    // It is thrown only after the timer and event are disposed.
                                    ex = asnyRet.FaultedException.InnerException == null ? asnyRet.FaultedException : asnyRet.FaultedException.InnerException;
                                }
                                else
                                {
                                    ex = new Exception(asnyRet.Message);
                                }
                            }
                            break;
                        }
                        err = 0;
                    }
                    catch (Exception er)
                    {
                        err++;
                        // The fifth consecutive failure aborts, with the last error as the inner
                        // exception; an earlier failure waits for the next tick and retries.
                        if (err >= 5)
                        {
                            throw new Kingdee.BOS.KDException("", ResManager.LoadKDString("连续5次连接服务器失败：", "002512030015514", SubSystemType.BASE, new object[ 0]), er);
                        }
                    }
                }
            }
            finally
            {
                // Because the event is disposed here, TimerCallback checks IsClosed: a tick
                // already in flight can run after disposal.
                timer.Dispose();
                are.Dispose();
            }

            if (ex != null)
            {
                throw ex;
            }
            return asnyRet;
        }

        /// <summary>
        /// Runs on a timer thread and releases the polling loop for one more poll.
        /// </summary>
        private void TimerCallback(object state)
        {
            AutoResetEvent are = state as AutoResetEvent;
            if (are != null)
            {
                if (!are.SafeWaitHandle.IsClosed)
                {
                    are.Set();
                }
            }
        }


        /// <summary>
        /// 创建查询回调函数的代理 
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="callBack"></param>
        /// <param name="userCallback"></param>
        /// <returns></returns>
        protected QueryCallback CreateQueryCallback<T>(Action<AsyncResult<T>> callBack, QueryCallback userCallback)
        {
            // The user callback sees every progress report; the typed callback runs when the
            // reported result has Finished status.
            QueryCallback queryCallback = delegate (QueryResultInfo qret, ProgressInfo prg)
            {
                if (userCallback != null)
                {
                    userCallback(qret, prg);
                }
                if (qret.Status == ExcuteStatus.Finished)
                {
                    if (callBack != null)
                    {
                        AsyncResult<T> asnyRslt = new AsyncResult<T>()
                        {
                            ReturnValue = qret.Result is Newtonsoft.Json.Linq.JToken && !(qret.Result is Newtonsoft.Json.Linq.JValue)
                                ? KDJsonConverterHelper.Deserialize<T>(qret.Result.ToString())
                                : (T)qret.Result,
                            Successful = qret.Successful,
                            Exception = qret.FaultedException,
                        };
                        //云端压缩标志 (兼容)
                        if (asnyRslt.Successful && Compressed && typeof(T) == typeof(string))
                        {
                            // When compression is on and T is string, the returned text is Base64
                            // of compressed UTF-8 data; it is decoded, uncompressed and converted
                            // back to a string before the callback runs. Unsuccessful results skip
                            // this step.
                            var strRslt = asnyRslt.ReturnValue.ToString();
                            var encoding = Encoding.UTF8;
                            var base64Data = new Base64Encoder(encoding).Decoding(strRslt);
                            var data = new KDZipProxy().Uncompress(base64Data);
                            asnyRslt.ReturnValue = (T)Convert.ChangeType(encoding.GetString(data, 0, data.Length), typeof(T), new StringFormatProvider());
                            callBack(asnyRslt);
                        }
                        else
                        {
                            callBack(asnyRslt);
                        }
                    }
                }
            };
            return queryCallback;
        }
        #endregion

        #endregion


        #region CSRFToken

        /// <summary>
        /// 获取CSRFToken
        /// </summary>
        /// <param name="method"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        private string GetCSRFToken(string method, object[] args)
        {
            // Builds a per-request token only for the dynamic form service, from a random nonce, a
            // prefix of the page id and the current time of day.
            string csrfToken = string.Empty;
            // Maximum number of page id characters put into the token.
            var cNums = 16;
            string pageGuid = string.Empty;
            //表单/列表内的ServiceName
            var formServcieName = "Kingdee.BOS.ServiceFacade.ServicesStub.DynamicForm.DynamicForgaldeRo";
            if (formServcieName.Equals(this.ServiceName, StringComparison.OrdinalIgnoreCase))
            {
                // For Call, the page id is args[1] when there are at least two arguments,
                // otherwise args[0]; a non-string argument gives an empty id.
                if ("Call".Equals(method, StringComparison.OrdinalIgnoreCase))
                {
                    //获取args中的 PageId
                    pageGuid = (args.Length > 1 ? args[1] : args[0]) as string;
                    if (pageGuid == null)
                        pageGuid = string.Empty;

                }
                else if ("CallByUrl".Equals(method, StringComparison.OrdinalIgnoreCase))
                {
                    var strCallByUrl = args[0] as string;
                    if (strCallByUrl == null)
                        strCallByUrl = string.Empty;
                    // Uses the part after the first '?', or the whole string when there is none,
                    // and takes the first '&'-separated pair that starts with pageid=, ignoring
                    // case. For example, "x?a=1&PageId=ab-cd" gives "ab-cd".
                    var strCallByUrlSplit = strCallByUrl.Split('?');
                    var paramsStr = strCallByUrlSplit.Length > 1 ? strCallByUrlSplit[1] : strCallByUrlSplit[0];
                    var paramsStrSplit = paramsStr.Split('&');
                    foreach (var paramStr in paramsStrSplit)
                    {
                        var pageIdKeyStr = "pageid=";
                        if (paramStr.StartsWith(pageIdKeyStr, StringComparison.OrdinalIgnoreCase))
                        {
                            pageGuid = paramStr.Substring(pageIdKeyStr.Length, paramStr.Length - pageIdKeyStr.Length);
                            break;
                        }
                    }
                }

                // The main page gets no token. Any other id produces one, including the empty id
                // left when no page id was found or the method is neither Call nor CallByUrl.
                if (!"MainPageId".Equals(pageGuid, StringComparison.OrdinalIgnoreCase))
                {
                    // For example, "1a2b3c4d-5e6f-7a8b-9c0d-112233445566" loses its dashes and
                    // keeps "1a2b3c4d5e6f7a8b"; a shorter id is kept whole.
                    var cNum = pageGuid.Replace("-", "");
                    var leftNum = cNum.Length > cNums ? cNums : cNum.Length;
                    cNum = cNum.Substring(0, leftNum);
                    // Joins nonce, page id prefix and time-of-day ticks with '&', then
                    // Base64-encodes the UTF-8 bytes, so the token differs between requests.
                    var csrfTokenC = $"{GetNonce()}&{cNum}&{DateTime.Now.TimeOfDay.Ticks}";
                    csrfTokenC = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(csrfTokenC));
                    csrfToken = csrfTokenC;
                }
            }

            return csrfToken;
        }

        /// <summary>
        /// 获取6位的随机字符串
        /// </summary>
        ///<return>返回指定位数的随机数</return>
        private string GetNonce()
        {
            int length = 6;
            string s = "0123456789abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ";
            string code = "";
            byte[] buffer = new byte[4];
            // One random provider serves all six draws and is disposed afterwards.
            using (var rd = new System.Security.Cryptography.RNGCryptoServiceProvider())
            {
                for (int i = length; i > 0; i--)
                {
                    rd.GetBytes(buffer);
                    // Four random bytes are read as an unsigned int and reduced modulo the
                    // 62-character alphabet. For example, 100 % 62 = 38, which picks 'C'.
                    int t = (int)(BitConverter.ToUInt32(buffer, 0) % (uint)s.Length);
                    code = code + s.Substring(t, 1);
                }
            }
            return code;
        }
        #endregion
    }
}
