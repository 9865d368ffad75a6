/*
 * Calls the ISC service dispatcher endpoint, either with a fixed test command or to deliver
 * event-handling data, and manages the access tokens these calls need. SendEventHandleData takes a
 * cached token for the database and server pair, or fetches a new one through GetNewAccessToken.
 * GetNewAccessToken gets the login body from a caller-supplied delegate, posts it with
 * IscAccTokenHelper, and stores the token and its expiry in a static dictionary shared by all
 * instances. The payload is wrapped by BuildData and posted by SendData, and a 401 error code
 * triggers one token refresh and one resend. GetDateTime turns the token's timestamp into local
 * time, and ClearIscHubCache empties a separate cache region.
 */
using System;
using System.Collections.Concurrent;
using Kingdee.BOS.Core.Objects.IscHub;
using Kingdee.BOS.Http;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.Objects
{
    /// <summary>
    /// ISC操作服务接口调用工具类
    /// </summary>
    public class IscOperationSercieHelper
    {//key为dbid_serverId,ctx.DBId
        /// <summary>
        /// Shared by every instance and thread; each entry holds an access token and its expiry as
        /// local time. Entries are keyed by "DBId_ServerId", so two servers on one database, say
        /// keys "db1_A" and "db1_B", keep separate tokens. Entries are overwritten on each refresh
        /// and never removed in this class.
        /// </summary>
        private static ConcurrentDictionary<string, Tuple<string, DateTime>> _dicTokenInfo = new ConcurrentDictionary<string, Tuple<string, DateTime>>();

        /// <summary>
        /// 连接测试
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="baseUrl">请求地址</param>
        /// <param name="accessToken">accessToken</param>
        /// <returns>结果</returns>
        public HttpOperationResult ConnTest(Context ctx, string baseUrl, string accessToken)
        {
            HttpOperationResult opRet = new HttpOperationResult();
            try
            {
                // A fixed body whose only field is the test command. The token travels in the URL
                // query string, so RequestData holds the token as well.
                string requestData = "{\"command\":\"test\"\t}";//json格式
                //请求ISC服务
                string requestUrl = string.Format("{0}/kapi/app/iscb/IscServiceDispatcher?access_token={1}", baseUrl, accessToken);
                opRet.RequestData = string.Format("请求地址：{0}，请求参数：{1}", requestUrl, requestData);
                var httpTimeOut = 30000;
                string strRtn = Kingdee.BOS.Http.HttpUtil.PostJson(requestUrl, httpTimeOut, requestData);
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(strRtn))
                {
                    var srvRspObj = KDObjectConverter.DeserializeObject<JSONObject>(strRtn);
                    // Unlike the token calls, success is read from a "success" field compared with
                    // "true" ignoring case. The "data" field, if present, becomes ResultData; on
                    // failure, errorCode and message fill the error text.
                    if (string.Equals(Convert.ToString(srvRspObj["success"]), "true", StringComparison.OrdinalIgnoreCase))
                    {
                        opRet.Success = true;
                        opRet.ResultData = srvRspObj.ContainsKey("data") ? ObjectUtils.GetString(srvRspObj["data"]) : string.Empty;
                        opRet.ResponseData = strRtn;
                    }
                    else
                    {
                        var errorCode = srvRspObj.ContainsKey("errorCode") ? ObjectUtils.GetString(srvRspObj["errorCode"]) : string.Empty;
                        var errorMsg = srvRspObj.ContainsKey("message") ? ObjectUtils.GetString(srvRspObj["message"]) : string.Empty;
                        opRet.Success = false;
                        opRet.ErrorMsg = string.Format("连接测试失败，错误代码：{0}，错误信息：{1}", errorCode, errorMsg);
                    }
                }
                else
                {
                    opRet.Success = false;
                    opRet.ErrorMsg = string.Format("http返回结果为空，请求地址：{0}，请求参数：{1}", requestUrl, requestData);
                }
            }
            catch (Exception ex)
            {
                LoggerWithContext.Error(ctx, "BOS", string.Format("IscOperationSercieHelper.ConnTest() is error.msg:{0}", ex.Message), ex);
                opRet.Success = false;
                opRet.ErrorMsg = string.Format("连接测试异常，详细信息：{0}", ex.Message);
            }
            return opRet;
        }

        /// <summary>
        /// 发送事件处理数据
        /// </summary>
        /// <param name="ctx">ctx</param>
        /// <param name="reqPram">reqPram</param>
        /// <param name="funGetAccTokenFunc">获取事件处理的token</param>
        /// <returns>结果</returns>
        public HttpEventHandleResult SendEventHandleData(Context ctx, EventHandleReqParam reqPram, Func<string, string> funGetAccTokenFunc)
        {
            // A null request or blank Data returns at once without touching the token cache or the
            // network. The result is flagged IsEmptyData so callers can tell it apart from a send
            // failure.
            if (reqPram == null || ObjectUtils.IsNullOrEmptyOrWhiteSpace(reqPram.Data))
            {
                return new HttpEventHandleResult() { Success = false, IsEmptyData = true };
            }
            string key = $"{ctx.DBId}_{reqPram.ServerId}";
            _dicTokenInfo.TryGetValue(key, out var accessTokenInfo);//拿数据库id+服务id做缓存key,防止多个服务，相同数据库下不同的服务id
            string accessToken = string.Empty;
            // A token is reused only while it has more than five minutes left. For example, with
            // the clock at 10:00, a token expiring at 10:03 is refreshed because 10:03 is earlier
            // than 10:05, while one expiring at 10:06 is reused.
            if (accessTokenInfo == null || accessTokenInfo.Item2 < DateTime.Now.AddMinutes(5))
            {
                var tokenRes = GetNewAccessToken(ctx, reqPram, funGetAccTokenFunc);
                if (!tokenRes.Success)
                {
                    // A failed refresh ends the call before any data is sent, carrying the token
                    // call's message and request text into the event result.
                    return new HttpEventHandleResult()
                    {
                        Success = false,
                        ErrorCode = tokenRes.ErrorMsg,
                        ErrorMsg = tokenRes.ErrorMsg,
                        RequestData = tokenRes.RequestData,
                        ResponseData = tokenRes.ResponseData,
                        ResultData = tokenRes.ResultData
                    };
                }
                accessToken = tokenRes.ResultData;
            }
            else
            {
                accessToken = accessTokenInfo.Item1;
            }
            var requestData = this.BuildData(reqPram);
            var sendRsp = this.SendData(ctx, reqPram.BaseUrl, accessToken, requestData);
            // Only an errorCode of exactly "401" from the service counts as a rejected token,
            // since the cached token may still look valid by time. One new token is then fetched
            // and the same built body is resent once. If that refresh fails, the first send's
            // failure is returned rather than the token error.
            if (!sendRsp.Success && "401".Equals(sendRsp.ErrorCode))
            {
                var tokenRes = GetNewAccessToken(ctx, reqPram, funGetAccTokenFunc);
                if (!tokenRes.Success)
                {
                    return sendRsp;
                }
                accessToken = tokenRes.ResultData;
                sendRsp = this.SendData(ctx, reqPram.BaseUrl, accessToken, requestData);
            }
            return sendRsp; 
        }

        /// <summary>
        /// 获取新token
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="reqPram"></param>
        /// <param name="funGetAccTokenFunc"></param>
        /// <returns></returns>
        private HttpGetAccTokenResult GetNewAccessToken(Context ctx, EventHandleReqParam reqPram, Func<string, string> funGetAccTokenFunc)
        {
            // The delegate maps the server id to the complete login request body, which is posted
            // to login.do unchanged. A blank result fails with a localized message before any
            // request is made.
            var secrectKey = funGetAccTokenFunc(reqPram.ServerId);
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(secrectKey))
            {
                return new HttpGetAccTokenResult() { Success = false, ErrorMsg = ResManager.LoadKDString("秘钥信息为空，请检查配置是否正确！", "00231886000010416", SubSystemType.BOS) };
            }
            //直接获取accesskey
            var accTokenUtil = new IscAccTokenHelper();
            var accTokenRes = accTokenUtil.GetAccessToken(ctx, reqPram.BaseUrl, secrectKey);
            if (!accTokenRes.Success)
            {
                return accTokenRes;
            }
            // The expiry arrives in milliseconds since 1970, hence isMilliseconds is true. Only a
            // successful token is cached, and the write replaces any older entry for the same key,
            // so a 401 retry also refreshes the cache for later calls.
            var expireTime = GetDateTime(accTokenRes.ExpireTime, true);
            string accessToken = accTokenRes.ResultData;
            string key = $"{ctx.DBId}_{reqPram.ServerId}";
            _dicTokenInfo[key] = new Tuple<string, DateTime>(accessToken, expireTime);
            return accTokenRes;
        }

        /// <summary>
        /// 发送数据
        /// </summary>
        /// <returns></returns>
        private HttpEventHandleResult SendData(Context ctx, string baseUrl, string accessToken, string requestData)
        {
            HttpEventHandleResult opRet = new HttpEventHandleResult();
            try
            {
                string strRtn = string.Empty;
                //请求ISC服务
                string requestUrl = string.Format("{0}/kapi/app/iscb/IscServiceDispatcher?access_token={1}", baseUrl, accessToken);
                opRet.RequestData = string.Format("请求地址：{0}，请求参数：{1}", requestUrl, requestData);
                var httpTimeOut = 30000;
                strRtn = Kingdee.BOS.Http.HttpUtil.PostJson(requestUrl, httpTimeOut, requestData);
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(strRtn))
                {
                    var srvRspObj = KDObjectConverter.DeserializeObject<JSONObject>(strRtn);
                    // Success needs the "success" key present and equal to "true" ignoring case.
                    // Anything else is a failure whose message and errorCode are read with empty
                    // defaults, and that errorCode is what SendEventHandleData checks for "401".
                    if (srvRspObj.ContainsKey("success") && string.Equals(Convert.ToString(srvRspObj["success"]), "true", StringComparison.OrdinalIgnoreCase))
                    {
                        opRet.Success = true;
                        // The stored reply is capped at 1800 characters: a 2500-character reply
                        // keeps its first 1800, while one of 900 is kept whole.
                        opRet.ResultData = strRtn.Length > 1800 ? strRtn.Substring(0, 1800) : strRtn;
                    }
                    else
                    {
                        var message = string.Empty;
                        var errorCode = string.Empty;
                        srvRspObj.TryGetValue("message", "", out message);
                        srvRspObj.TryGetValue("errorCode", "", out errorCode);
                        opRet.Success = false;
                        opRet.ErrorMsg = message;
                        opRet.ErrorCode = errorCode;//401重新请求
                    }
                }
                else
                {
                    // An empty reply leaves ErrorCode unset, and so does the exception path below,
                    // so neither of them leads to the token retry in SendEventHandleData.
                    opRet.Success = false;
                    opRet.ErrorMsg = string.Format("发送事件处理数据，返回结果为空，请求地址：{0}，请求参数：{1}", requestUrl, requestData);
                }
            }
            catch (Exception ex)
            {
                LoggerWithContext.Error(ctx, "BOS", string.Format("IscOperationSercieHelper.SendHttp() is error.msg:{0}", ex.Message), ex);
                opRet.Success = false;
                opRet.ErrorMsg = string.Format("发送事件处理数据异常，详细信息：{0}", ex.Message);
            }
            return opRet;
        }


        /// <summary>
        /// 创建api调用参数
        /// </summary>
        /// <param name="param"></param>
        /// <returns>返回Bs请求的调用参数</returns>
        private string BuildData(EventHandleReqParam param)
        {
            var command = "EventHandleService";
            var triggerType = param.TriggerType;
            var triggerId = param.TriggerId;
            //1.传过来的数据看是否为[]开头，不是则补充[]，是则直接序列化
            JSONArray data = null;
            // Data is trimmed only for this check. A value not starting with "[" is parsed as one
            // JSON object and wrapped, so {"id":1} is sent as [{"id":1}], while an array is parsed
            // as it is. If parsing throws, the exception reaches the caller of
            // SendEventHandleData, because BuildData runs outside SendData's try block.
            if (!param.Data.Trim().StartsWith("["))
            {
                var dataArr = new JSONArray();
                dataArr.Add(JSONObject.Parse(param.Data));
                data = dataArr;
            }
            else
            {
                data = JSONArray.Parse(param.Data);
            }
            // The body carries the dispatcher command name, the trigger type and id from the
            // request, and the data array.
            var connArgs = new
            {
                command = command,
                triggerType = triggerType,
                triggerId = triggerId,
                data = data
            };
            var jsonStr = JsonUtil.Serialize(connArgs, true);
            return jsonStr;
        }

        /// <summary>
        /// 时间戳转为C#格式时间
        /// </summary>
        /// <param name="timeStamp"></param>
        /// <returns></returns>
        public static DateTime GetDateTime(long timeStamp, bool isMilliseconds = false)
        {
            //Unix时间戳是从1970年1月1日（UTC/GMT的午夜）开始所经过的秒数，不考虑闰秒
            System.DateTime dtStart = System.TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
            // A tick is 100 ns, so one millisecond is 10000 ticks and one second is 10000000
            // ticks. For example, 1500 with isMilliseconds gives 15000000 ticks, which is 1.5
            // seconds after dtStart.
            long lTime = timeStamp * (long)(isMilliseconds ? 10000 : 10000000);
            System.TimeSpan toNow = new System.TimeSpan(lTime);
            return dtStart.Add(toNow);
        }

        /// <summary>
        /// 清理ISCHUB的缓存
        /// </summary>
        /// <param name="ctx"></param>
        public static void ClearIscHubCache(Context ctx)
        {
            // Removes the BOS_ISCHUB region under this database's cache key. The static token
            // dictionary above is a separate store and is not cleared by this call.
            string cacheKey = ctx.GetDBCacheKey();
            string regionCode = "BOS_ISCHUB";
            CacheUtil.ClearCache(cacheKey, regionCode);
        }
    }
}
