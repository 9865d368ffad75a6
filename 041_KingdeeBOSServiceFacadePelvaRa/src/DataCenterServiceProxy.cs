/*
 * Client-side proxy for the server's DataCenterService, plus static helpers that open a channel
 * from this site to a directory server. Most methods forward one named operation with their
 * arguments through ExecuteService. GetMCInfoByClient and its async form also apply the returned
 * ClientMcInfo to the static SerializerManager and the PelvaRa keyword lists, and record the host
 * URL the settings came from. StartNotifyRemoteSvrShake and StartHandshakeWithSvr build
 * short-lived proxies aimed at a target URL. They use KDStickHeaderManager, keyed by strings built
 * from the URL, to decide whether it is time to try again and whether a handshake is already
 * running. A handshake counts as successful when GetMCInfoByClient returns a non-null result.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.DataCenterInfo;
using Kingdee.BOS.ServiceFacade.BrariRia;
using Kingdee.BOS.KDThread;
using System.Web;
using System.Web.Hosting;
using Kingdee.BOS.Log;
using Newtonsoft.Json.Linq;
using Kingdee.BOS.ServiceFacade.PelvaRa.CloudIDE;
using Kingdee.BOS.ServiceFacade;

namespace Kingdee.BOS.ServiceFacade.PelvaRa
{
    /// <summary>
    /// 数据中心服务代理
    /// </summary>
    public class DataCenterServiceProxy : BaseServiceProxy
    {
        /// <summary>
        /// 默认开启压缩
        /// </summary>
        public DataCenterServiceProxy()
        {
            // Every instance starts with compression on, including the fresh instances built by
            // the static helpers below.
            this.Compressed = true;
        }

        /// <summary>
        /// 服务名称
        /// </summary>
        protected override string ServiceName
        {
            get { return "Kingdee.BOS.ServiceFacade.ServicesStub.DataCenterService"; }
        }

        /// <summary>
        /// 获取云部署数据中心产品信息
        /// </summary>
        /// <returns>数据中心产品信息</returns>
        public DataCenterProductInfo GetDataCenterProductInfo()
        {
            return ExecuteService<DataCenterProductInfo>("GetDataCenterProductInfo");
        }

        /// <summary>
        /// 设置数据中心产品信息
        /// </summary>
        /// <param name="basedBOSVersion">依赖BOS版本</param>
        /// <returns></returns>
        public ResultInfo SetDataCenterProductInfo(Version basedBOSVersion)
        {
            return ExecuteService<ResultInfo>("SetDataCenterProductInfo", new object[] { basedBOSVersion });
        }

        /// <summary>
        /// 升级数据中心产品
        /// </summary>
        /// <param name="datacenterId"></param>
        /// <returns></returns>
        public ResultInfo UpgradeDataCenter(string datacenterId)
        {
            // The one-hour timeout is set on this instance before the call and is not put back
            // here, so later calls through the same instance also run under it.
            this.TimeOut = TimeSpan.FromHours(1.0);
            return ExecuteService<ResultInfo>("UpgradeDataCenter", new object[] { datacenterId });
        }

        /// <summary>
        /// 通过数据中心号码获取数据中心
        /// </summary>
        /// <param name="number">数据中心号码</param>
        /// <returns>数据中心</returns>
        public Kingdee.BOS.Context GetDataCenterContextByNum(string number)
        {
            return this.ExecuteService<Kingdee.BOS.Context>("GetDataCenterContextByNum", number);
        }
        /// <summary>
        /// 获取用户注册码
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public string GetUserRegistrationCode(Kingdee.BOS.Context ctx)
        {
            return this.ExecuteService<string>("GetUserRegistrationCode", ctx);
        }
        /// <summary>
        /// 获取指定服务端唯一绑定码
        /// </summary>
        /// <param name="serverUrl"></param>
        /// <returns></returns>
        public string GetSoftwareUniqueCode(string serverUrl)
        {
            return this.ExecuteService<string>("GetSoftwareUniqueCodeByUrl", serverUrl);
        }
        
        /// <summary>
        /// 获取管理站点入口URL
        /// </summary>
        /// <returns></returns>
        public string GetMrgUrl()
        {
            return this.ExecuteService<string>("GetMrgUrl");
        }

        /// <summary>
        /// 通过数据中心Id获取数据中心版本信息
        /// </summary>
        /// <param name="dcId"></param>
        /// <returns></returns>
        public DCVersionInfo GetDataCenterVersionInfo(string dcId)
        {
            return ExecuteService<DCVersionInfo>("GetDataCenterVersionInfo", dcId);
        }
        /// <summary>
        /// 获取数据中心版本信息
        /// </summary>
        /// <returns></returns>
        public string GetDataCenterVersion(Kingdee.BOS.Context ctx)
        {
            return this.ExecuteService<string>("GetDataCenterVersion", ctx);
        }

        /// <summary>
        /// 获取产品版本描述信息
        /// </summary>
        /// <returns></returns>
        public string GetProductVersionDesc()
        {
            return ExecuteService<string>("GetProductVersionDesc");
        }
     
        /// <summary>
        /// 获取管理数据中心上下文
        /// </summary>
        /// <returns></returns>
        public Kingdee.BOS.Context GetManagementDataCenterContext()
        {
            return ExecuteService<Kingdee.BOS.Context>("GetManagementDataCenterContext");
        }

        /// <summary>
        /// 通过群管理中心获取数据中心列表
        /// </summary>
        /// <param name="ServerUrl">服务器Url</param>
        /// <param name="curDBCategory">租户上下文数据库类型</param>
        /// <param name="TenantId">租户Id</param>
        /// <returns></returns>
        public List<DataCenter> GetDataCentersFromMC(string ServerUrl, Kingdee.BOS.Context.DataBaseCategory curDBCategory, string TenantId = null)
        {
            return ExecuteService<List<DataCenter>>("GetDataCentersFromMC", ServerUrl, curDBCategory, TenantId);
        }

        /// <summary>
        /// 通过ID获取数据中心
        /// </summary>
        /// <param name="dataCenterID"></param>
        /// <returns></returns>
        public Kingdee.BOS.Context GetDataCenterContextByID(string dataCenterID)
        {
            return this.ExecuteService<Kingdee.BOS.Context>("GetDataCenterContextByID", dataCenterID);
        }

        /// <summary>
        /// 获取当前ISV对象
        /// </summary>
        /// <returns></returns>
        public Kingdee.BOS.ISV GetCurrentISV()
        {
            return ExecuteService<Kingdee.BOS.ISV>("GetCurrentISV");
        }

        /// <summary>
        /// 带Session更新
        /// </summary>
        /// <param name="sessionId"></param>
        /// <returns></returns>
        public Kingdee.BOS.ClientMcInfo GetMCInfoByClientWithSession(string sessionId)
        {
            // A blank session ID skips SetSessionId, and the call goes ahead without it.
            if (!string.IsNullOrWhiteSpace(sessionId))
            {
                this.SetSessionId(sessionId, HostURL);
            }

            return GetMCInfoByClient();
        }

        /// <summary>
        /// 获取当前连接到管理请求最新信息
        /// </summary>
        /// <returns></returns>
        public Kingdee.BOS.ClientMcInfo GetMCInfoByClient()
        {
            var res = ExecuteService<Kingdee.BOS.ClientMcInfo>("GetMCInfoByClient");

            // The settings are applied before returning, so the caller gets the result only after
            // SerializerManager has been updated for HostURL.
            InitCommonParam(res, HostURL);

            return res;
        }

        /// <summary>
        /// 异步获取当前连接到管理请求最新信息
        /// </summary>
        /// <param name="callback"></param>
        public void GetMCInfoByClientAsync(Action<Kingdee.BOS.ClientMcInfo> callback = null)
        {
            ExecuteServiceAsync<Kingdee.BOS.ClientMcInfo>("GetMCInfoByClient", (ret) =>
            {
                // The callback runs with the returned value when the call succeeds, and with null
                // on failure or a null result, so callers can use it to detect failure.
                if (ret != null && ret.Successful && ret.ReturnValue != null)
                {
                    // The settings are applied before the caller's callback runs, so the callback
                    // sees the updated serializer state.
                    InitCommonParam(ret.ReturnValue, HostURL);
                    if (callback != null)
                    {
                        callback(ret.ReturnValue);
                    }
                }
                else if (callback != null)
                {
                    callback(null);
                }
            });
        }

        /// <summary>
        /// Unlike the JSON-text version in ClienterServiceProxy, this one reads fields from a typed
        /// object and has no try/catch. Every update below depends on the same non-blank check of
        /// KDSVCDefaultFormat: if that field is blank, nothing changes, not even
        /// LastKdsvcParamHostUrl.
        /// </summary>
        private static void InitCommonParam(Kingdee.BOS.ClientMcInfo ret, string kdsvcParamHostUrl)
        {
            if (ret != null)
            {
                var kdsvcDefaultFormat = ret.KDSVCDefaultFormat;
                if (!string.IsNullOrWhiteSpace(kdsvcDefaultFormat))
                {
                    // The current format is only the starting value for TryParse. If parsing
                    // fails, the format stays as it was. For example, "3" sets MessageFormats
                    // value 3, while "json" leaves it unchanged.
                    int kdsvcDefaultFormatValue = (int)SerializerManager.KDSVCDefaultFormat;
                    if (int.TryParse(kdsvcDefaultFormat, out kdsvcDefaultFormatValue))
                    {
                        SerializerManager.KDSVCDefaultFormat = (MessageFormats)kdsvcDefaultFormatValue;
                    }

                    // Only "true", in any letter case, enables the checksum; null or any other
                    // text disables it.
                    SerializerManager.EnabledDataCheckSum = "true".Equals(ret.EnabledKDSVCDataCheckSum, StringComparison.OrdinalIgnoreCase);

                    SerializerManager.CheckSumLengthValue = ret.KDSVCCheckSumLength;

                    //自研平台新程序支持JSON类型标签
                    SerializerManager.EnableKDSVCJsonProg = ret.EnableKDSVCJsonProg;
                    
                    //客户端初始化或切换站点时，用完就关
                    CloudIDEHelper.CompatibilityCloudIDE();
                    // Here the flag is copied straight from the object. When it is on, the four
                    // lists are passed on without checking whether each one is set.
                    if (SerializerManager.EnableKDSVCJsonProg)
                    {
                        PelvaRa.AppenForceJSON(ret.BPRCtxBKWs, false);
                        PelvaRa.AppenExcludeJSON(ret.ExcludeJsonReqKWs);
                        PelvaRa.AppenHandshakeReqs(ret.HandshakeReqKWs);
                        JsonSerializerProxy.AppendExtConverters(ret.JsonExtConverters);
                    }
                    
                    // This is recorded last, and only when the format field was non-blank.
                    SerializerManager.LastKdsvcParamHostUrl = kdsvcParamHostUrl;
                }
            }
        }

        /// <summary>
        /// 保存ISV信息
        /// </summary>
        /// <param name="isvInfo">ISV信息</param>
        /// <returns>执行结果</returns>
        public bool SaveISV(Kingdee.BOS.ISV isvInfo)
        {
            return ExecuteService<bool>("SaveISV", isvInfo);
        }

        /// <summary>
        /// 是否公有云模式
        /// </summary>
        /// <returns></returns>
        public bool IsPublicCloud()
        {
            return ExecuteService<bool>("IsPublicCloud");
        }

        /// <summary>
        /// 获取租户切换信息
        /// </summary>
        /// <returns></returns>
        public Kingdee.BOS.ClientMcInfo GetMCTenatInfoByClient(Kingdee.BOS.ClientMcInfo myInfo,string datacenterId)
        {
            return ExecuteService<Kingdee.BOS.ClientMcInfo>("GetMCTenatInfoByClient", myInfo, datacenterId);
        }

        /// <summary>
        /// 获取多语言前端查询列表
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public List<Kingdee.BOS.LanguageInfo> GetLangList(Kingdee.BOS.Context ctx)
        {
            return ExecuteService<List<Kingdee.BOS.LanguageInfo>>("GetLangList", ctx);
        }

        /// <summary>
        /// 异步通知目录服务器注册回调
        /// </summary>
        /// <param name="targetSvrUrl">目标服务地址</param>
        /// <param name="callback"></param>
        public void NotifyRemoteSvrStartAsync(string targetSvrUrl, Action<AsyncResult<string>> callback)
        {
            // A null callback is allowed; the result is then dropped.
            ExecuteServiceAsync<string>("NotifyRemoteSvrStart", (ret) =>
            {
                if (callback != null)
                {
                    callback(ret);
                }
            }, targetSvrUrl);
        }

        /// <summary>
        /// 检查远端目录服务器是否需要握手
        /// </summary>
        /// <param name="targetSvrUrl"></param>
        public static bool StartNotifyRemoteSvrShake(string targetSvrUrl)
        {
            // Returns true once the hosting checks pass and the shake interval has elapsed, even
            // if no site URL was found to send. Returns false otherwise, or when any step throws,
            // after logging the exception.
            bool isSended = false;

            try
            {
                // Passes this target's key to ResetShakeToMin on every call, before the hosting
                // checks, and keeps the key for the interval test below.
                string shakeKey = StartNotifyRemoteSvrShakeResetMin(targetSvrUrl);

                // This runs only inside an ASP.NET host and not on the management site; otherwise
                // nothing is sent and false is returned.
                if (HostingEnvironment.IsHosted && !Kingdee.BOS.KDConfiguration.Current.IsManagementSite)
                {
                    if (KDStickHeaderManager.IsTimeToShakeAgain(shakeKey))
                    {
                        string mySiteUrl = GetMySiteUrl();
                        if (!string.IsNullOrWhiteSpace(mySiteUrl))
                        {
                            string logMsgTemp = "StartNotifyRemoteSvrShake({0}) - MySite:{1} . from:{2}";
                            // A StackTraceLevel of 100 selects a template that also names this
                            // class. Both templates take the key, the site URL and the application
                            // name.
                            if (Kingdee.BOS.KDConfiguration.Current.StackTraceLevel == 100)
                            {
                                logMsgTemp = "DataCenterServiceProxy~StartNotifyRemoteSvrShake({0}) - MySite:{1}. from:{2}";
                            }
                            Logger.Info("BOS", string.Format(logMsgTemp, shakeKey, mySiteUrl, PelvaRa.GetAppFriendlyName()));

                            // A separate proxy is aimed at the target so no other instance's
                            // HostURL changes. The notify runs asynchronously and its reply is
                            // only logged.
                            var srv = new DataCenterServiceProxy();
                            srv.HostURL = targetSvrUrl;
                            srv.NotifyRemoteSvrStartAsync(mySiteUrl, asyncRet =>
                            {
                                // The reply log reuses the same template, with the target URL in
                                // the first slot and the returned value in the second.
                                Logger.Info("BOS", string.Format(logMsgTemp, targetSvrUrl, asyncRet.ReturnValue, PelvaRa.GetAppFriendlyName()));
                            });
                        }

                        isSended = true;
                    }
                }
            }
            catch (Exception ex)
            {
                isSended = false;
                PelvaRa.WriteClientLog(ex);
            }

            return isSended;
        }

        private static string StartNotifyRemoteSvrShakeResetMin(string targetSvrUrl)
        {
            // The key is the URL with a fixed prefix; for a target "svrA" it is
            // "NotifyRemoteSvrStart_svrA".
            string shakeKey = string.Format("NotifyRemoteSvrStart_{0}", targetSvrUrl);

            KDStickHeaderManager.ResetShakeToMin(shakeKey);
            return shakeKey;
        }

        /// <summary>
        /// 当前站点端需要建立与目录服务器会话（用于成员在同一目录服务器下记录切换租户的环境）
        /// </summary>
        /// <returns></returns>
        private static string GetMySiteUrl()
        {
            // Starts from the configured current site URL, which is kept when no case below
            // matches.
            string mySiteUrl = Kingdee.BOS.KDConfiguration.Current.CurrentSiteUrl;
            // The application virtual path is normalized to lower case with no leading slash. For
            // example, "/AlleTraApp" becomes "alletraapp".
            string virPath = HostingEnvironment.ApplicationHost.GetVirtualPath();
            if (!string.IsNullOrWhiteSpace(virPath))
            {
                if (virPath.StartsWith("/"))
                {
                    virPath = virPath.Substring(1);
                }
                virPath = virPath.ToLowerInvariant();
            }
            
            // The management-site setting wins over any virtual path. The other cases compare the
            // normalized path without regard to letter case.
            if (Kingdee.BOS.KDConfiguration.Current.IsManagementSite)
            {
                mySiteUrl = Kingdee.BOS.KDConfiguration.Current.ManagementSiteUrl;
            }
            else if ("alletraapp".Equals(virPath, StringComparison.OrdinalIgnoreCase))
            {
                mySiteUrl = Kingdee.BOS.KDConfiguration.Current.ComputeSiteUrl;
            }
            else if ("alletrafileserver".Equals(virPath, StringComparison.OrdinalIgnoreCase))
            {
                mySiteUrl = Kingdee.BOS.KDConfiguration.Current.FileServerSiteUrl;
            }
            else if ("alletraguard".Equals(virPath, StringComparison.OrdinalIgnoreCase))
            {
                // string.Format turns a null CurrentSiteUrl into an empty string, so
                // ToLowerInvariant cannot fail on null. A trailing slash is added before the
                // replace so a URL ending in the segment still matches. For example, "h/Alletra"
                // becomes "h/alletra/" and then "h/alletraguard/".
                string serverUrl = string.Format("{0}", Kingdee.BOS.KDConfiguration.Current.CurrentSiteUrl).ToLowerInvariant();
                mySiteUrl = (serverUrl.EndsWith("/") ? serverUrl : serverUrl + "/").Replace("/alletra/", "/alletraguard/");
            }

            return mySiteUrl;
        }
        
        /// <summary>
        /// 开始握手
        /// </summary>
        /// <param name="svrSiteUrl"></param>
        /// <param name="isSync"></param>
        public static void StartHandshakeWithSvr(string svrSiteUrl, bool isSync = false)
        {
            // Forwards with no callback, so the outcome shows up only in the log.
            StartHandshakeWithSvr(svrSiteUrl, null, isSync);
        }

        /// <summary>
        /// 开始握手
        /// </summary>
        /// <param name="svrSiteUrl"></param>
        /// <param name="shakeCallback">握手回调：参数1为URL，参数2为成功与否</param>
        /// <param name="isSync">启动同步握手</param>
        public static void StartHandshakeWithSvr(string svrSiteUrl, Action<string, bool> shakeCallback = null, bool isSync = false)
        {
            // A blank URL returns at once, and the callback is never called.
            if(string.IsNullOrWhiteSpace(svrSiteUrl))
            {
                return;
            }

            // Passes the notify key for this URL to ResetShakeToMin. The timing and running checks
            // that follow use the bare URL as their key.
            StartNotifyRemoteSvrShakeResetMin(svrSiteUrl);

            // A call made while a handshake for the same URL is running, or before the interval
            // has passed, skips the work and reports false to the callback in the else branch.
            if(KDStickHeaderManager.IsTimeToShakeAgain(svrSiteUrl) && !KDStickHeaderManager.IsHandshakeRunning(svrSiteUrl))
            {
                // The running flag is set before any request so that overlapping calls see it. It
                // is cleared again in the sync branch, in the async delegate, or in the catch.
                KDStickHeaderManager.SetHandshakeRunning(svrSiteUrl, true);
                string logMsg = string.Empty;
                
                string logMsgTemp = "HandshakeWithSvr~Invoke({0})-{1}. from:{2}";
                if (Kingdee.BOS.KDConfiguration.Current.StackTraceLevel == 100)
                {
                    logMsgTemp = "DataCenterServiceProxy~StartHandshakeWithSvr~Invoke({0})-{1}. from:{2}";
                }
                try
                {
                    //建立目录服务器通道
                    System.Action<ClientMcInfo> notify = null;
                    
                    var srv = new DataCenterServiceProxy();
                    srv.HostURL = svrSiteUrl;

                    // Captured by the async delegate below, which sets it when the reply arrives.
                    bool isSuccess = false;

                    if (isSync)
                    {
                        logMsg = string.Format(logMsgTemp , "Start-Sync" , svrSiteUrl, PelvaRa.GetAppFriendlyName());
                        Logger.Info("BOS", logMsg);

                        // GetMCInfoByClient also applies the returned settings for this URL, and a
                        // non-null result counts as success.
                        var ret = srv.GetMCInfoByClient();
                        isSuccess = !(ret == null);
                        if(shakeCallback != null)
                        {
                            shakeCallback(svrSiteUrl, isSuccess);
                        }

                        logMsg = string.Format(logMsgTemp , isSuccess ? "Ok" : "Failure" , svrSiteUrl, PelvaRa.GetAppFriendlyName());
                        Logger.Info("BOS", logMsg);

                        // The flag is cleared after the callback and the log, so if the callback
                        // throws, clearing it is left to the catch below.
                        KDStickHeaderManager.SetHandshakeRunning(svrSiteUrl, false);
                    }
                    else
                    {
                        logMsg = string.Format(logMsgTemp, "Start-Async", svrSiteUrl, PelvaRa.GetAppFriendlyName());
                        Logger.Info("BOS", logMsg);

                        if (notify == null)
                        {
                            notify = delegate (Kingdee.BOS.ClientMcInfo mcinfo)
                            {
                                isSuccess = !(mcinfo == null);
                                if (shakeCallback != null)
                                {
                                    shakeCallback(svrSiteUrl, isSuccess);
                                }

                                logMsg = string.Format(logMsgTemp, isSuccess ? "Ok" : "Failure", svrSiteUrl, PelvaRa.GetAppFriendlyName());
                                Logger.Info("BOS", logMsg);

                                // The async path clears the running flag only inside this
                                // delegate, which GetMCInfoByClientAsync also runs with null on a
                                // failed or null result.
                                KDStickHeaderManager.SetHandshakeRunning(svrSiteUrl, false);
                            };
                        }


                        // Returns before the reply arrives. Success, the callback and clearing the
                        // running flag all happen later, inside the delegate.
                        srv.GetMCInfoByClientAsync(notify);
                    }
                }
                catch(Exception ex)
                {
                    // An exception from either branch is logged and the running flag is cleared so
                    // a later call can try again. The callback is not called from here.
                    PelvaRa.WriteClientLog(ex);
                    KDStickHeaderManager.SetHandshakeRunning(svrSiteUrl, false);
                }
            }
            else
            {
                if (shakeCallback != null)
                {
                    // Reports failure without contacting the server when a handshake is not due or
                    // is already running.
                    shakeCallback(svrSiteUrl, false);
                }
            }
        }
    }
}
