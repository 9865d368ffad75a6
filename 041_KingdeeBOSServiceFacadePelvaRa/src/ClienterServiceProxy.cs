/*
 * Client-side proxy for the server's ClienterService: each public method sends one named operation
 * with the caller's arguments through ExecuteService or ExecuteServiceAsync. The two
 * GetServerCommonConfig calls also pass the returned JSON text to InitCommonParam. InitCommonParam
 * copies serializer settings into the static SerializerManager and hands keyword lists to PelvaRa
 * and JsonSerializerProxy, so later calls in the process use what the server sent. The async
 * config call and IsSubscriptionRegControlPolicyAsync run the caller's callback first, then fill
 * ClientSession.AWSELB if it is still empty.
 */
using System;
using Kingdee.BOS.KDThread;
using Kingdee.BOS.ServiceFacade.PelvaRa.CloudIDE;
using Kingdee.BOS.JSON;
using Kingdee.BOS.ServiceFacade.BrariRia;
using Kingdee.BOS.ServiceFacade;

namespace Kingdee.BOS.ServiceFacade.PelvaRa
{
    public class ClienterServiceProxy : BaseServiceProxy
    {
        protected override string ServiceName
        {
            get { return "Kingdee.BOS.ServiceFacade.ServicesStub.ClienterService"; }
        }

        /// <summary>
        /// Fetches AWSELB from the base proxy only while ClientSession.AWSELB is null or empty, so
        /// once a non-empty value is stored, later calls do not request it again.
        /// </summary>
        private void TryGetAWSELB()
        {
            if (String.IsNullOrEmpty(ClientSession.AWSELB))
            {
                ClientSession.AWSELB = base.GetAWSELB();
            }
        }

        public string GetClickOnceUrl(ClickOnceType type)
        {
            return ExecuteService<string>("GetClickOnceUrl", type);
        }

        public string GetServerCommonConfig(ClickOnceType type)
        {
            string res = ExecuteService<string>("GetServerCommonConfig", type);

            // The settings are applied before the text is returned, so the caller's next service
            // call already uses them, and the current HostURL is recorded as where they came from.
            InitCommonParam(res, HostURL);

            return res;
        }

        public void GetServerCommonConfigAsync(ClickOnceType type, Action<AsyncResult<string>> callback)
        {
            ExecuteServiceAsync<string>("GetServerCommonConfig", (ret) =>
            {
                // A null result skips the settings step but still reaches the callback below, so
                // the callback must handle null itself.
                if (ret != null)
                {
                    InitCommonParam(ret.ReturnValue, HostURL);
                }
                //执行回调发起的动作
                callback(ret);

                // This runs after the callback, so the callback sees ClientSession.AWSELB as it
                // was before this call.
                TryGetAWSELB();
            }, type);
        }

        /// <summary>
        /// Blank or whitespace text changes nothing, not even the recorded host URL. Otherwise a
        /// setting changes only when its key is present, except the JSON flag below.
        /// </summary>
        private static void InitCommonParam(string dataStr, string kdsvcParamHostUrl)
        {
            if (!string.IsNullOrWhiteSpace(dataStr))
            {
                try
                {
                    // Any parse or lookup error is written to the client log and swallowed, so a
                    // response of another shape keeps earlier settings instead of failing the
                    // call.
                    try //兼容旧版本，避免服务端升级了，客户端错误
                    {
                        JSONObject jsonObj = JSONObject.Parse(dataStr);

                        string key = "KDSVCDefaultFormat";
                        if (jsonObj.ContainsKey(key))
                        {
                            // The integer is cast straight to MessageFormats, and if the value
                            // cannot be read, the current RPC format is used instead.
                            MessageFormats kdsvcDefaultFormat = (MessageFormats)jsonObj.GetValue<int>(key, (int)SerializerManager.GetRpcFormat());
                            SerializerManager.KDSVCDefaultFormat = kdsvcDefaultFormat;
                        }

                        key = "EnabledKDSVCDataCheckSum";
                        if (jsonObj.ContainsKey(key))
                        {
                            string strEnabledKDSVCDataCheckSum = jsonObj.GetValue<string>(key, "");
                            // Only "true", in any letter case, enables the checksum; "1" or an
                            // empty string disables it.
                            SerializerManager.EnabledDataCheckSum = "true".Equals(strEnabledKDSVCDataCheckSum, StringComparison.OrdinalIgnoreCase);
                        }

                        key = "KDSVCCheckSumLength";
                        if (jsonObj.ContainsKey(key))
                        {
                            SerializerManager.CheckSumLengthValue = jsonObj.GetValue<string>(key, string.Empty);
                        }
                        
                        //自研平台新程序支持JSON类型标签
                        key = "EnableFlatComProg";
                        string strEnableKDSVCJsonProg = jsonObj.ContainsKey(key) ? jsonObj.GetValue<string>(key, "") : string.Empty;
                        // The flag defaults to on. A missing key gives an empty string, which is
                        // not "false", so the flag is set to true. For example, "False" gives
                        // false and "no" gives true.
                        SerializerManager.EnableKDSVCJsonProg = !"false".Equals(strEnableKDSVCJsonProg, StringComparison.OrdinalIgnoreCase);
                        
                        //客户端初始化或切换站点时，用完就关
                        CloudIDEHelper.CompatibilityCloudIDE();
                        // The four keyword lists below are applied only while the JSON flag is on,
                        // and are ignored otherwise even if present.
                        if (SerializerManager.EnableKDSVCJsonProg)
                        {
                            key = "BPRCtxBKWs";
                            if (jsonObj.ContainsKey(key))
                            {
                                PelvaRa.AppenForceJSON(jsonObj.GetValue<string>(key, string.Empty), false);
                            }

                            key = "ExcludeJsonReqKWs";
                            if (jsonObj.ContainsKey(key))
                            {
                                PelvaRa.AppenExcludeJSON(jsonObj.GetValue<string>(key, string.Empty));
                            }

                            key = "HandshakeReqKWs";
                            if (jsonObj.ContainsKey(key))
                            {
                                PelvaRa.AppenHandshakeReqs(jsonObj.GetValue<string>(key, string.Empty));
                            }

                            key = "JsonExtConverters";
                            if (jsonObj.ContainsKey(key))
                            {
                                JsonSerializerProxy.AppendExtConverters(jsonObj.GetValue<string>(key, string.Empty));
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        PelvaRa.WriteClientLog(ex);
                    }
                }
                finally
                {
                    // This runs after the inner catch too, so the host URL is recorded for any
                    // non-blank text, whether or not it parsed.
                    SerializerManager.LastKdsvcParamHostUrl = kdsvcParamHostUrl;
                }
            }
        }

        /// <summary>
        /// 获取平台控件注册配置
        /// </summary>
        /// <param name="type">ClickOnce调用方式/Web调用</param>
        /// <returns>控件插件集合</returns>
        public JSONArray GetClientControlPlugins(ClickOnceType type)
        {
            return ExecuteService<JSONArray>("GetClientControlPlugins", type);
        }
        /// <summary>
        /// 异步获取平台控件注册配置
        /// </summary>
        /// <param name="type"></param>
        /// <param name="callback"></param>
        public void GetClientControlPluginsAsync(ClickOnceType type, Action<AsyncResult<string>> callback)
        {
            ExecuteServiceAsync<string>("GetClientControlPlugins", callback, type);
        }

        /// <summary>
        /// 获取服务器版本
        /// </summary>
        /// <param name="acctID"></param> 
        /// <returns></returns>
        public string GetServerVersion(string acctID)
        {
            return ExecuteService<string>("GetServerVersion", acctID);
        }
        
        /// <summary>
        /// 异步返回：是否订阅服务平台的管控策略
        /// </summary>
        /// <param name="type"></param>
        /// <param name="callback"></param>
        public void IsSubscriptionRegControlPolicyAsync(ClickOnceType type, Action<AsyncResult<bool>> callback)
        {
            ExecuteServiceAsync<bool>("IsSubscriptionRegControlPolicy", (ret) =>
            {
                //执行回调发起的动作
                callback(ret);

                // As in GetServerCommonConfigAsync, the AWSELB lookup happens only after the
                // caller's callback has run.
                TryGetAWSELB();
            }, type);
        }

        /// <summary>
        /// 是否为报表或浏览查询授权用户
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public bool IsViewOnlyUser(Context context)
        {
            return ExecuteService<bool>("IsViewOnlyUser",context);
        }
    }
}
