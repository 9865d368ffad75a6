/*
 * Retries failed network requests for one service type after a delay. NewRequestRetry records a
 * request state under a key built from the request's URL, method and parameter values, but only
 * for requests that IsNeedRetry accepts. RequestFailure then either gives up through the caller's
 * callback or arms a one-shot timer. The timer's tick runs StartRetryRequest, which posts a
 * recorded request again and counts the attempt. RequestStopRetry drops the record once the
 * request is finished. Retrying is off whenever the limit reads as zero or less, which is the case
 * every time KDBaseRequest.IsSeqReq() returns true.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Text;
using System.Threading;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.ServiceFacade.PelvaRa
{
    /// <summary>
    /// 网络层请求失败重试管理者
    /// </summary>
    public static class RequestRetryManager
    {
        /// <summary>
        /// 网络请求失败的重试次数
        /// </summary>
        private static int _RequestRetryLimit = 0;

        /// <summary>
        /// 网络请求失败重试的次数
        /// </summary>
        public static int RequestRetryLimit
        {
            // Reads as 0 while KDBaseRequest.IsSeqReq() returns true, whatever value was set, so
            // every RequestFailure call then goes straight to its callback.
            get
            {
                int reqLimitCnt = _RequestRetryLimit;
                if (KDBaseRequest.IsSeqReq())
                    reqLimitCnt = 0;

                return reqLimitCnt;
            }
            set
            {
                _RequestRetryLimit = value;
                // The new value is logged by wrapping an INFO message in an Exception that is
                // passed to the client log writer; nothing is thrown.
                PelvaRa.WriteClientLog(new Exception(string.Format("INFO:: RequestRetryLimit ={0}", _RequestRetryLimit)));
            }
        }

        /// <summary>
        /// 重试到期时间点
        /// </summary>
        public static int RequestRetryDue = 1000;

        /// <summary>
        /// 记录的由于网络异常而重试请求的次数(Key为请求的参数，Value是请求的过程参数)
        /// </summary>
        private static ConcurrentDictionary<ReqeustParams, RequestState> _retryReqCount = new ConcurrentDictionary<ReqeustParams, RequestState>();

        /// <summary>
        /// Bounds the recursive removal attempts in RequestStopRetry. Each nested call raises the
        /// counter before recursing, so at most 10 extra calls are made while the key still shows
        /// as present.
        /// </summary>
        private static int stopFailureCount = 0;

        /// <summary>
        /// Pending one-shot retry timers, held here until they fire.
        /// </summary>
        private static ConcurrentDictionary<Timer, byte> _retryTimers = new ConcurrentDictionary<Timer, byte>();

        /// <summary>
        /// 缓存的重试请求对象
        /// </summary>
        /// <param name="reqState"></param>
        public static void NewRequestRetry(RequestState reqState)
        {
            var current = reqState;
            try
            {
                // Records only requests that IsNeedRetry accepts. An existing entry for the same
                // key is kept, so the stored state and its attempt count are those of the first
                // call recorded for that key.
                if (current != null && IsNeedRetry(current.KDRequest))
                {
                    var key = GetUKey(current.KDRequest);
                    if (!_retryReqCount.ContainsKey(key))
                    {
                        _retryReqCount[key] = current;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, for example one raised while building the key, is only logged, so
                // the caller's request flow goes on.
                PelvaRa.WriteClientLog(ex);
            }
        }

        /// <summary>
        /// 对请求停止重试
        /// </summary>
        public static void RequestStopRetry(KDBaseRequest req)
        {
            try
            {
                if (req != null)
                {
                    var key = GetUKey(req);
                    RequestState current = null;
                    //删除操作不会是高并发的
                    if (!_retryReqCount.TryRemove(key, out current))
                    {
                        if (_retryReqCount.ContainsKey(key))
                        {
                            //常态下的删除失败直接再次删除
                            //这种情况只能说明是应用程序的线程存在死锁了已无法处理
                            if (stopFailureCount < 10)
                            {
                                stopFailureCount++;
                                RequestStopRetry(req);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                PelvaRa.WriteClientLog(ex);
            }
            finally
            {
                // Every call, nested or not, resets the shared counter when it leaves, so the next
                // stop request starts again with a budget of 10.
                stopFailureCount = 0;
            }
        }

        /// <summary>
        /// 请求失败处理，请求失败后系统可能进行重试处理(定制化处理)
        /// 备注：这里为了让单一的网络异常不影响整个流程的执行(不高频)，对重试次数没有限制，如果以后确实存在高频请求的应用场景，则需要另外考虑
        /// 目前版本队列只缓存首次发生执行的通讯参数，重试前后的请求会阻断，队列当前可缓存条数为1，暂是以现在的业务为考量
        /// </summary>
        /// <param name="req"></param>
        /// <param name="lastCallback"></param>
        public static void RequestFailure(KDBaseRequest req, Action lastCallback)
        {
            bool isCallback = false;
            RequestState reqOpt = null;

            // With retrying turned off, the caller's final callback runs at once and nothing is
            // recorded or scheduled.
            if (RequestRetryLimit <= 0)
            {
                if (lastCallback != null)
                    lastCallback();
                return;
            }

            try
            {
                if (req != null)
                {
                    //直接留下用于后续查看
                    bool isRetryReq = false;
                    ReqeustParams key = GetUKey(req);
                    // Only requests recorded earlier by NewRequestRetry are retried; any other
                    // failure goes straight to lastCallback below.
                    isRetryReq = _retryReqCount.TryGetValue(key, out reqOpt);

                    //判断当前请求是否为重试请求
                    if (isRetryReq)
                    {
                        //达到重试次数，则不再进行重试处理，执行异常结果返回处理
                        if (reqOpt.CurrentReqCount > RequestRetryLimit)
                        {
                            RequestStopRetry(req); //防止无限递归，所有异常先清除避免后续无限回调自己

                            if (lastCallback != null)
                            {
                                isCallback = true;
                                lastCallback();
                            }
                        }
                        else
                        {
                            // One-shot timer (period -1) that fires once after RequestRetryDue ms;
                            // the timer is held in _retryTimers until it fires.
                            Timer t = null;
                            // The timer is created stopped (due time Infinite), because its
                            // callback removes and disposes t; it can only start through the
                            // Change call after t is assigned and stored. Example with a limit of
                            // 3: the state starts at count 1. Failures at counts 1, 2 and 3 each
                            // schedule a retry, and DoPost raises the count to 2, 3 and 4. The
                            // failure at count 4 exceeds 3, so the record is removed and
                            // lastCallback runs, for three retries in all.
                            t = new Timer((arg) => { byte removed; _retryTimers.TryRemove(t, out removed); t.Dispose(); StartRetryRequest(); }, null, Timeout.Infinite, -1);
                            _retryTimers[t] = 0;
                            t.Change(RequestRetryDue, -1);
                        }
                    }
                    else
                    {
                        if (lastCallback != null)
                        {
                            isCallback = true;
                            lastCallback();
                        }
                    }
                }
                else
                {
                    if (lastCallback != null)
                    {
                        isCallback = true;
                        lastCallback();
                    }
                }
            }
            catch (Exception ex)
            {
                //防止异常重复抛出
                if (isCallback)
                {
                    // Rethrows only when the exception came after lastCallback was invoked, so
                    // errors raised inside the caller's own callback reach the caller. Errors
                    // raised before that point are only logged.
                    isCallback = false;
                    throw ex;
                }

                PelvaRa.WriteClientLog(ex);
            }
        }

        /// <summary>
        /// 转化请求的唯一标识
        /// </summary>
        /// <param name="req"></param>
        /// <returns></returns>
        private static ReqeustParams GetUKey(KDBaseRequest req)
        {
            // Two requests get the same key when their URL, method and joined parameter values
            // match. Values are appended without separators and parameter names are left out, so
            // the values "1","23" and "12","3" both give "123". A null request yields a key with
            // every field at its default.
            StringBuilder sb = new StringBuilder();
            ReqeustParams ukey = new ReqeustParams();
            if (req != null)
            {
                var dic = req.GetServiceParameters();
                foreach (var item in dic)
                {
                    if (item.Value != null)
                        sb.Append(item.Value.ToString());
                }

                ukey = new ReqeustParams() { ServiceUrl = req.GetServiceUrl(), MethodName = req.GetMethodName(), Parameters = sb.ToString() };
            }

            return ukey;
        }

        /// <summary>
        /// 是否需要进行重试处理
        /// 动态表单的数据渲染会根据检查情况给出相应的提示，这个操作是不影响其他人操作的，并且网关中的第一次检查有比较好的缓存，所以这边设置为重试有很高的成功机会
        /// </summary>
        /// <param name="req"></param>
        /// <returns></returns>
        private static bool IsNeedRetry(KDBaseRequest req)
        {
            bool flag = false;
            if (req != null)
            {
                // Only a URL that contains this service-type name after its first character
                // qualifies; any other request is never recorded for retry.
                flag = req.GetServiceUrl().IndexOf("Kingdee.BOS.ServiceFacade.ServicesStub.DynamicForm.DynamicForgaldeRo") > 0;
            }
            return flag;
        }

        /// <summary>
        /// 开始重试请求
        /// </summary>
        private static void StartRetryRequest()
        {
            //对记录的请求数进行重试，
            var reqQ = _retryReqCount;
            RequestState cur = null;
            // Takes the first entry in the dictionary's enumeration whose count is still within
            // the limit. That need not be the request whose timer fired. Nothing happens if no
            // entry qualifies.
            foreach (var item in reqQ)
            {
                if (item.Value.CurrentReqCount <= RequestRetryLimit)
                {
                    // A state built with a return callback is posted again and its result handed
                    // to ReturnCallback. An asynchronous state first receives the retry notice
                    // from GetRetryMsgEncry through MessageCallback and is then posted again, its
                    // reply arriving on Callback.
                    cur = item.Value;
                    break;
                }
            }

            //判断是否存在
            if (cur != null)
            {
                //封装重试的提示信息
                var opt = GetRetryMsgEncry(cur);

                //判断返回值是否同步
                if (cur.ReturnCallback != null)
                {
                    //直接执行远程请求
                    var msg = DoPost(cur);
                    //告诉客户端进行处理，处理完后还会再跑到此，不用客户端重复发重试请求
                    cur.ReturnCallback(msg);
                }
                else
                {
                    //先告诉客户端进行重试，然后再执行重试请求
                    cur.MessageCallback(new AsyncResult<string>() { Successful = true, ReturnValue = opt });
                    //客户端接到进行请求之后会再次跑到此，可以进行多次远程请求
                    DoPost(cur);
                }
            }
        }

        /// <summary>
        /// 执行远程请求
        /// </summary>
        /// <returns></returns>
        private static string DoPost(RequestState reqOpt)
        {
            string ret = string.Empty;
            // StartRetryRequest builds the notice before this increment, so the first retry shows
            // a count of 1 against the limit while the state's count moves to 2.
            reqOpt.IncreaseReqCount(); //递增重复请求次数
            // A non-null DoRepost marks a state built by the synchronous constructor. Otherwise
            // the asynchronous delegate is used and the returned string stays empty.
            if (reqOpt.DoRepost != null)
            {
                ret = reqOpt.DoRepost(reqOpt.KDRequest);
            }
            else //异步请求
            {
                reqOpt.DoRepostAsync(reqOpt.KDRequest, reqOpt.Callback);
            }

            return ret;
        }

        /// <summary>
        /// 转化重试请求信息为json格式
        /// </summary>
        /// <returns></returns>
        private static string GetRetryMsgEncry(RequestState reqOpt)
        {
            JSONArray json = GetRetryMsg(reqOpt);
            //把数据序列化成json数据
            var jsonstr = json.ToJSONString();
            var ret = jsonstr;
            //判断是否需要进行压缩
            if (reqOpt.KDRequest.Compressed)
            {
                // Applies only when the request is marked compressed: the JSON text is turned into
                // UTF-8 bytes, compressed by KDZipProxy, then Base64-encoded. Otherwise the plain
                // JSON text is returned.
                var charset = Encoding.UTF8;
                var zipProxy = new KDZipProxy();
                var resData = zipProxy.Compress(Encoding.UTF8.GetBytes(jsonstr));
                ret = new Base64Encoder(charset).Encoding(resData);
            }
            return ret;
        }

        private static JSONArray GetRetryMsg(RequestState reqOpt)
        {
            // Builds a one-element action array, [{actionname: showConfirm, params: [{title: "",
            // msg, option: 0, msgType: 0}]}]. msg is a localized text filled with the state's
            // current count and the retry limit, for example 1 and 3.
            JSONArray json = new JSONArray();
            JSONObject dic = new JSONObject();
            json.Add(dic);
            dic["actionname"] = "showConfirm";
            JSONArray actionparams = new JSONArray();
            JSONObject actiondic = new JSONObject();
            actionparams.Add(actiondic);
            dic["params"] = actionparams;
            actiondic["title"] = "";
            actiondic["msg"] = string.Format(ResManager.LoadKDString("网络状况不好，正在进行第{0}/{1}次重试！", "002112000007439"), reqOpt.CurrentReqCount, RequestRetryLimit);
            actiondic["option"] = 0;
            actiondic["msgType"] = 0;

            return json;
        }
    }
}
