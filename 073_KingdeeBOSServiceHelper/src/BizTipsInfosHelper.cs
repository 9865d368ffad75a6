/*
 * Throttles and schedules the background exchange of business tip data: loading cached tips,
 * uploading unhit tips and usage investigates, and pulling system-preset tips from a central
 * service. A shared dictionary of last-run times, keyed by operation name and database id, decides
 * through IsTimeToRun whether a periodic job may start, with the interval read once from the
 * AppHearbeat setting. ConCurrencyUpAndDown and ConCurrencyRefreshOnly gate their work through
 * CheckToRun, while the refresh and upload methods stamp the same keys so that overlapping
 * triggers are skipped. Each database call goes through ExecuteSvrMethod, which opens an
 * IBizTipsInfosService per call and always closes it.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Web;

using Kingdee.BOS.BizTipsInfo;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using Kingdee.BOS.ServiceFacade.PelvaRa.Remote;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.ServiceHelper
{
    public static class BizTipsInfosHelper
    {
        /// <summary>
        /// Operation names that also serve as keys in the last-run dictionary; the refresh and
        /// upload methods stamp these same names, so keep them unchanged.
        /// </summary>
        internal const string C_ConCurrencyUpAndDown = "ConCurrencyUpAndDown";
        internal const string C_ConCurrencyRefreshOnly = "ConCurrencyRefreshOnly";

        /// <summary>
        /// Returns the host of the current web request, or an empty string when there is no
        /// HttpContext, as on a background thread; that host value is passed to every service call.
        /// </summary>
        private static string GetHost()
        {
            string ret = "";

            if(HttpContext.Current != null)
            {
                ret = HttpContext.Current.Request.Url.Host;
            }

            return ret;
        }

        /// <summary>
        /// Cached heartbeat interval in seconds; -1 means the AppHearbeat setting has not been read
        /// yet.
        /// </summary>
        private static int _hearBeat = -1;

        /// <summary>
        /// Reads AppHearbeat once and then reuses the cached value. A missing or unparsable setting
        /// leaves 0, and any value under 30 becomes 300. With isOverHalf the value is multiplied by
        /// 1.5 and truncated: 300 gives 450, and 45 gives 67 because 67.5 is cut at the dot.
        /// </summary>
        private static int GetHearBeat(bool isOverHalf = false)
        {
            if (_hearBeat < 0)
            {
                try
                {
                    var cfg = ConfigurationManager.AppSettings.Get("AppHearbeat");

                    int.TryParse(cfg, out _hearBeat);
                }
                catch (Exception)
                {
                    _hearBeat = -1;
                }
            }

            // This check runs on every call, so a configured value under 30 is replaced by 300 and
            // kept.
            if (_hearBeat < 30)
            {
                _hearBeat = 300; //默认5分钟
            }

            var ret = _hearBeat;

            if (isOverHalf)
            {
                try
                {
                    // The product is turned into text and cut at the first '.' to keep only the
                    // integer part before parsing.
                    int.TryParse((ret * 1.5).ToString().Split('.')[0], out ret);

                    if (ret < 30)
                    {
                        ret = 300; //默认5分钟
                    }
                }
                catch (Exception)
                {
                    ret = _hearBeat;
                }
            }

            return ret;
        }

        /// <summary>
        /// Last start or claim time per key built by GetConCurrencyRuningUKey; it is shared by all
        /// callers in the process.
        /// </summary>
        private static ConcurrentDictionary<string, DateTime> _lastRunning = new ConcurrentDictionary<string, DateTime>();

        /// <summary>
        /// Queues the callback on the tips manager's background worker. There it runs only if the
        /// key and the context's DBId are present, the heartbeat has elapsed for this key, and the
        /// server config is enabled. The time check stamps the key before the callback runs, so a
        /// second trigger during a long run is rejected.
        /// </summary>
        internal static void CheckToRun(string key, Action<Context> callback, Context ctx)
        {
            var bizTips = KDBizTipsManager.GetInstance(ctx);

            
            bizTips.BackgroundInvoke((Context context)=>
            {
                if (string.IsNullOrWhiteSpace(key))
                {
                    return;
                }

                if (context == null || string.IsNullOrWhiteSpace(context.DBId))
                {
                    return;
                }

                // UpdateConCurrencyRun is passed as the claim action, so a successful check
                // records the new start time right away.
                if (!IsTimeToRun(key, context, UpdateConCurrencyRun))
                {
                    return;
                }

                var tipconfig = KDBizTipsServerConfig.GetServerConfig();
                if (!tipconfig.Enabled)
                {
                    return;
                }

                callback(context);

            }, ctx);
        }

        /// <summary>
        /// Normal-interval overload; isOverHalf is false, so the plain heartbeat applies.
        /// </summary>
        private static bool IsTimeToRun(string key, Context ctx, Action<string, Context> atomCallback)
        {
            return IsTimeToRun(key, ctx, false, atomCallback);
        }

        /// <summary>
        /// Returns true only when a previous time exists for the key and at least the heartbeat has
        /// passed. The first call for a key only records the time and returns false, so the first
        /// real run waits one interval. Example with a heartbeat of 300: last 10:00:00 and now
        /// 10:04:00 gives 240 &lt; 300, so it returns false; at 10:05:10 it gives 310, so the
        /// callback stamps the time again and the method returns true.
        /// </summary>
        private static bool IsTimeToRun(string key, Context ctx, bool isOverHalf, Action<string, Context> atomCallback)
        {
            bool isTobe = true;
            bool timeOut = true;
            var last = DateTime.MinValue;
            var cur = DateTime.Now;

            var hashkey = GetConCurrencyRuningUKey(key, ctx);
            if (_lastRunning.TryGetValue(hashkey, out last))
            {
                var hearbeat = GetHearBeat(isOverHalf);
                // Duration() makes the difference positive even if the stored time is later than
                // now.
                var diff = (new TimeSpan(cur.Ticks)).Subtract(new TimeSpan(last.Ticks)).Duration();
                // Elapsed seconds come from the hours, minutes and seconds components of the
                // difference, and timeOut here means the interval has not yet passed.
                timeOut = diff.Hours * 60 * 60 + diff.Minutes * 60 + diff.Seconds < hearbeat;
            }
            else
            {
                atomCallback?.Invoke(key, ctx);
            }

            if (timeOut)
            {
                isTobe = false;
            }
            else
            {
                atomCallback?.Invoke(key, ctx);
            }

            return isTobe;
        }

        /// <summary>
        /// Records now as the last run time for the key under the current database; a blank key is
        /// ignored. The refresh and upload methods call it to hold off the periodic jobs.
        /// </summary>
        internal static void UpdateConCurrencyRun(string key, Context ctx)
        {
            if (string.IsNullOrWhiteSpace(key))
            {
                return;
            }
            var hashkey = GetConCurrencyRuningUKey(key, ctx);
            _lastRunning[hashkey] = DateTime.Now;
        }

        /// <summary>
        /// Builds the dictionary key "U_{key}_{dbId}", using "def" when the context or its DBId is
        /// missing. For example, key ConCurrencyRefreshOnly with DBId x1 gives
        /// "U_ConCurrencyRefreshOnly_x1".
        /// </summary>
        private static string GetConCurrencyRuningUKey(string key, Context ctx)
        {
            string dbId = (ctx == null || string.IsNullOrWhiteSpace(ctx.DBId)) ? "def" : ctx.DBId;
            var hashkey = $"U_{key}_{dbId}";
            return hashkey;
        }

        /// <summary>
        /// Region:上传客户端提示语
        /// </summary>
        public static void ConCurrencyUpAndDown(Context ctx)
        {
            // The gated job runs three steps in order: report unhit tips, refresh tips, then
            // upload investigates. Each step queues its own background work.
            CheckToRun(C_ConCurrencyUpAndDown, (Context context) => {
                //检测上报未命中提示语
                CheckinUnhitBizTipsInfos(context);
                //刷新命中及未命中
                RefreshBizTipsInfos(context);
                //上传客户端使用调研
                UploadInvestigates(context);
            }, ctx);
        }

        /// <summary>
        /// Gated job that only refreshes tips; it has its own key, so its throttle is separate from
        /// ConCurrencyUpAndDown.
        /// </summary>
        public static void ConCurrencyRefreshOnly(Context ctx)
        {
            CheckToRun(C_ConCurrencyRefreshOnly, (Context context) => {
                //刷新命中及未命中
                RefreshBizTipsInfos(context);
            }, ctx);

        }


        //后台处理上传
        public static JSONArray GetClientPostAction(Context ctx)
        {
            // Throttled at 1.5 times the heartbeat under its own key. A rejected call returns
            // null, and a passing call stamps the time even when it later returns null for lack of
            // data.
            var key = nameof(GetClientPostAction);
            var host = GetHost();
            if (!(IsTimeToRun(key, ctx, true, UpdateConCurrencyRun)))
            {
                return null;
            }

            //返回给客户端的调用命令集
            var ret = new JSONArray();

            //是否需要刷新提示语
            var config = KDBizTipsServerConfig.GetServerConfig();
            if (config.AutoDownload)
            {
                // When AutoDownload is on, an empty command object is added ahead of the upload
                // command.
                var refreshCmd = new JSONObject();
                ret.Add(refreshCmd);
            }

            //上传未命中提示
            var postCmd = new JSONObject();
            ret.Add(postCmd);
            // The upload command carries a single parameter object holding the unhit tips, the
            // investigates and the server config.
            postCmd["actionname"] = "uploadBizTipsData";
            var cmdParams = new JSONArray();
            postCmd["params"] = cmdParams;

            var postParam = new JSONObject();
            cmdParams.Add(postParam);

            var bizInfos = GetNewUnhitBizTipsInfos(ctx, host);
            postParam["biztipsinfos"] = bizInfos;

            var invstes = GetNewInvestigates(ctx, host);
            postParam["investigates"] = invstes;

            postParam["config"] = config;

            // Returns null when there is nothing to upload, so the client receives no commands.
            if (bizInfos.IsEmpty() && invstes.IsEmpty())
            {
                return null;
            }

            try
            {
                // Every returned tip and investigate is marked as uploaded as soon as the command
                // is built. A failure while marking is only logged, and the commands are still
                // returned.
                var bizSret = new Dictionary<string, bool>();
                foreach (var item in bizInfos)
                {
                    bizSret[item.Id] = true;
                }
                UpdateBizTipsUploadStatus(ctx, host, bizSret);

                var investes = new Dictionary<string, bool>();
                foreach (var item in invstes)
                {
                    investes[item.Id] = true;
                }
                UpdateInvestigatesUploadStatus(ctx, host, investes);
            }
            catch(Exception ex)
            {
                LoggerWithContext.Error(ctx, "BOS", "BIzTipsInfosHelper.GetClientPostAction()", ex);
            }

            return ret;
        }

        /// <summary>
        /// Queues two background jobs: one uploads unhit tips to the center and saves the manager's
        /// unhit list locally, and the other clears obsolete data. Exceptions raised while queuing
        /// are only logged at info level.
        /// </summary>
        public static void CheckinUnhitBizTipsInfos(Context ctx = null)
        {
            try
            {
                var mgr = KDBizTipsManager.GetInstance(ctx);
                var bizHost = GetHost();
                mgr.BackgroundInvoke((Context context) =>
                {
                    //更新运行(阻止其它运行防并发)
                    UpdateConCurrencyRun(C_ConCurrencyUpAndDown, context);

                    var serverConfig = KDBizTipsServerConfig.GetServerConfig();
                    if (serverConfig.CenterEnabled && !serverConfig.ByClient)
                    {
                        List<IBizTipsInfos> ciTips = null;
                        // The center helper receives a collect step, which loads up to 20 unhit
                        // tips not yet uploaded and reports whether any exist, then an invoke step
                        // that sends them and marks each accepted id as uploaded, and finally a
                        // callback that stamps the key again.
                        Func<bool> CollectData = () =>
                        {
                            ciTips = GetNewUnhitBizTipsInfos(context, bizHost);

                            return ciTips != null && ciTips.Count > 0;
                        };

                        Action<BizTipsInfosRemoteInvokeHelper> InvokeRemoteOp = (BizTipsInfosRemoteInvokeHelper invoker) =>
                        {
                            invoker.SaveBizTipsInfos(ciTips, (IDictionary<string, bool> sret) =>
                            {
                                UpdateBizTipsUploadStatus(context, bizHost, sret);
                            });
                        };

                        Action<bool, string> CallbackAftetInvoke = (bool bresult, string json) =>
                        {
                            //更新运行(阻止其它运行防并发)
                            UpdateConCurrencyRun(C_ConCurrencyUpAndDown, context);
                        };

                        BizTipsInfosRemoteCenterHelper.DealWithBizInfosCenterCmd(
                            nameof(CheckinUnhitBizTipsInfos),
                            serverConfig,
                            InvokeRemoteOp,
                            CollectData,
                            CallbackAftetInvoke);
                    }

                    // The manager's unhit list is saved locally whether or not the center upload
                    // ran; the true argument is passed through to the manager.
                    var bizTipsSuits = mgr.GetUnhitBizTipsInfosList(true);
                    SaveBizTipsInfos(context, bizHost, bizTipsSuits);
                }, ctx);

                mgr.BackgroundInvoke((Context context) => {
                    ClearObsoleteData(context, bizHost);
                }, ctx);


            }
            catch (Exception ex)
            {
                Logger.Info("BOS_BizTips", $"JustLog::{ex.Message}{ex.StackTrace}");
            }
        }

        /// <summary>
        /// Pulls system-preset tips changed on the center since the newest local modify date, but
        /// only when the center is enabled, AutoDownload is on, and the work is not done by the
        /// client. Each fetched tip is flagged for forced overwrite and then saved locally.
        /// </summary>
        public static void RefreshRemoteBizTipsInfos(Context ctx = null)
        {
            try
            {
                KDBizTipsManager mgr = KDBizTipsManager.GetInstance(ctx);
                string bizHost = GetHost();
                mgr.BackgroundInvoke((Context context) =>
                {
                    var serverConfig = KDBizTipsServerConfig.GetServerConfig();
                    if (serverConfig.CenterEnabled && serverConfig.AutoDownload && !serverConfig.ByClient)
                    {
                        var lastDt = DateTime.MinValue;
                        Func<bool> CollectData = () =>
                        {
                            lastDt = GetBizTipsLastDate(context, bizHost);

                            // Always returns true, so the remote fetch is attempted even when no
                            // local date exists and lastDt stays DateTime.MinValue.
                            return true;
                        };

                        Action<BizTipsInfosRemoteInvokeHelper> InvokeRemoteOp = (BizTipsInfosRemoteInvokeHelper invoker) =>
                        {
                            var queryParam = new KDBizTipsQueryParameter(false, context)
                            {
                                DataSrcType = "Remote_GetBizTipsInfos",
                                ExcludeCreatedOrTemp = true,
                                QueryLimit = 20,
                                Number = string.Empty,
                                DocumentStatus = string.Empty,
                                ForbidStatus = string.Empty,
                                UnhitType = 0,
                                ExtendType = -1,
                                IsSysPreset = 1,
                                ModifyDate = lastDt
                            };

                            invoker.GetBizTipsInfos(queryParam, (tipsinfos) =>
                            {
                                if (tipsinfos != null && tipsinfos.Count > 0)
                                {
                                    var tips = tipsinfos.Values.ToList();
                                    foreach (var item in tips)
                                    {
                                        //指向强制覆盖
                                        item.IsForceUpdate = true;
                                    }
                                    SaveBizTipsInfos(context, bizHost, tips);
                                }
                            });
                        };

                        Action<bool, string> CallbackAftetInvoke = (bool bresult, string json) =>
                        {
                            //更新运行(阻止其它运行防并发)
                            UpdateConCurrencyRun(C_ConCurrencyUpAndDown, context);
                        };

                        BizTipsInfosRemoteCenterHelper.DealWithBizInfosCenterCmd(
                            nameof(RefreshRemoteBizTipsInfos),
                            serverConfig,
                            InvokeRemoteOp,
                            CollectData,
                            CallbackAftetInvoke
                            );

                    }
                }, ctx);
            }
            catch (Exception ex)
            {
                Logger.Info("BOS_BizTips", $"RefreshRemoteBizTipsInfos::{ex.Message}{ex.StackTrace}");
            }
        }

        /// <summary>
        /// Loads tips from the database into the manager's cache in the background, then stamps
        /// both job keys so that neither periodic job runs again within one heartbeat. Afterwards
        /// it starts the remote refresh, which queues its own background work.
        /// </summary>
        public static void RefreshBizTipsInfos(Context ctx = null)
        {
            try
            {
                var mgr = KDBizTipsManager.GetInstance(ctx);
                var bizHost = GetHost();
                mgr.BackgroundInvoke((Context context) => {
                    var param = new KDBizTipsQueryParameter(false, context)
                    {
                        DataSrcType = "Biz_GetBizTipsInfos",
                        DocumentStatus = string.Empty,
                        ForbidStatus = string.Empty,
                        ExtendType = -1,
                        ExcludeCreatedOrTemp = true,
                        UnhitType = 0,
                        UnhitUploadType = -1,
                    };

                    // The database is read through the host captured on the calling thread, since
                    // the background thread may have no HttpContext.
                    var bizTipsInfos = GetBizTipsInfos(context, bizHost, param);

                    mgr.SetBizTipsInfosCache(bizTipsInfos);

                    //更新运行(阻止其它运行防并发)
                    UpdateConCurrencyRun(C_ConCurrencyUpAndDown, context);
                    UpdateConCurrencyRun(C_ConCurrencyRefreshOnly, context);

                }, ctx);

                //再去刷新远程
                RefreshRemoteBizTipsInfos(ctx);
            }
            catch (Exception ex)
            {
                LoggerWithContext.Error(ctx, "BOS", "RefreshBizTipsInfos()", ex);
            }
        }

        /// <summary>
        /// Same query and cache load as RefreshBizTipsInfos, but started through the manager's
        /// StartInit with true as the first query argument. Only the refresh-only key is stamped,
        /// and no remote refresh follows.
        /// </summary>
        public static void InitBizTipsInfos(Context ctx = null)
        {
            try
            {
                var mgr = KDBizTipsManager.GetInstance(ctx);
                var bizHost = GetHost();
                mgr.StartInit((Context context) => {
                    var param = new KDBizTipsQueryParameter(true, context)
                    {
                        DataSrcType = "Biz_GetBizTipsInfos",
                        DocumentStatus = string.Empty,
                        ForbidStatus = string.Empty,
                        ExtendType = -1,
                        ExcludeCreatedOrTemp = true,
                        UnhitType = 0,
                        UnhitUploadType = -1,
                    };

                    var bizTipsInfos = GetBizTipsInfos(context, bizHost, param);

                    mgr.SetBizTipsInfosCache(bizTipsInfos);

                    //更新运行
                    UpdateConCurrencyRun(C_ConCurrencyRefreshOnly, context);

                }, ctx);
            }
            catch (Exception ex)
            {
                LoggerWithContext.Error(ctx, "BOS", $"{nameof(InitBizTipsInfos)}()", ex);
            }
        }

        /// <summary>
        /// Saves the manager's local investigates in a background job. The center upload, when
        /// enabled and not done by the client, is started on the calling thread using the original
        /// ctx, and its completion callback leaves the run times unchanged.
        /// </summary>
        public static void UploadInvestigates(Context ctx = null)
        {
            try
            {
                var mgr = KDBizTipsManager.GetInstance(ctx);
                var bizHost = GetHost();
                mgr.BackgroundInvoke((Context context) =>
                {
                    //上传本地使用情况记录
                    var invstes = mgr.GetInvestigates(true);
                    SaveInvestigates(context, bizHost, invstes);
                }, ctx);

                var serverConfig = KDBizTipsServerConfig.GetServerConfig();
                if (serverConfig.CenterEnabled && !serverConfig.ByClient)
                {
                    List<KDBizTipsInvestigate> invests = null;

                    // Collects up to 30 investigates that have not been uploaded; an empty result
                    // makes the collect step report false.
                    Func<bool> CollectData = () => {

                        //获取本地实况操作情况
                        invests = GetNewInvestigates(ctx, bizHost);

                        return invests != null && invests.Count > 0;
                    };

                    Action<BizTipsInfosRemoteInvokeHelper> InvokeRemoteOp = (BizTipsInfosRemoteInvokeHelper invoker) => {

                        // Each id the center accepts with a true value is marked as uploaded
                        // locally.
                        invoker.SaveInvestigates(invests, (Dictionary<string, bool> sret) => {
                            UpdateInvestigatesUploadStatus(ctx, bizHost, sret);
                        });
                    };

                    Action<bool, string> CallbackAftetInvoke = (bool bresult, string json) => {
                        //NOTHING
                    };

                    BizTipsInfosRemoteCenterHelper.DealWithBizInfosCenterCmd(
                        nameof(SaveInvestigates),
                        serverConfig,
                        InvokeRemoteOp,
                        CollectData,
                        CallbackAftetInvoke);
                }

            }
            catch (Exception ex)
            {
                LoggerWithContext.Error(ctx, "BOS", "RefreshBizTipsInfos()", ex);
            }
        }


        /// <summary>
        /// 获取提示语适用域服务端实现
        /// </summary>
        public static string GetDomainFNumber(Context ctx, string subSystemFID)
        {
            var svr = ServiceFactory.GetService<IBizTipsInfosService>(ctx);
            try
            {
                return svr.GetDomainFNumber(ctx, subSystemFID);
            }
            finally
            {
                ServiceFactory.CloseService(svr);
            }
        }

        /// <summary>
        /// 清除数据
        /// </summary>
        public static bool ClearObsoleteData(Context ctx, string subSystemFID)
        {
            var svr = ServiceFactory.GetService<IBizTipsInfosService>(ctx);
            try
            {
                var bizHost = GetHost();
                return svr.ClearObsoleteData(ctx, bizHost);
            }
            finally
            {
                ServiceFactory.CloseService(svr);
            }
        }

        //-----------业务操作方法-------

        private static void ExecuteSvrMethod(Context ctx, Action<IBizTipsInfosService> callback)
        {
            IBizTipsInfosService svr = null;
            try
            {
                if (ctx != null)
                {
                    svr = ServiceFactory.GetService<IBizTipsInfosService>(ctx);
                    callback(svr);
                }
            }
            finally
            {
                if (svr != null)
                {
                    ServiceFactory.CloseService(svr);
                }
            }
        }

        /// <summary>
        /// Returns DateTime.MinValue when ctx is null.
        /// </summary>
        public static DateTime GetBizTipsLastDate(Context ctx, string bizHost)
        {
            DateTime rets = DateTime.MinValue;
            ExecuteSvrMethod(ctx, (svc) => {
                rets = svc.GetBizTipsLastDate(ctx, bizHost);
            });
            return rets;
        }

        /// <summary>
        /// Resolves the host from the current request; background callers use the overload that
        /// takes a host captured earlier.
        /// </summary>
        public static IDictionary<string, IBizTipsInfos> GetBizTipsInfos(Context ctx, KDBizTipsQueryParameter param)
        {
            string bizHost = GetHost();
            return GetBizTipsInfos(ctx, bizHost, param);
        }

        public static IDictionary<string, IBizTipsInfos> GetBizTipsInfos(Context ctx, string bizHost, KDBizTipsQueryParameter param)
        {
            IDictionary<string, IBizTipsInfos> result = null;
            ExecuteSvrMethod(ctx, (svr) => {
                result = svr.GetBizTipsInfos(ctx, bizHost, param);
            });
            return result;
        }

        public static Dictionary<string, bool> SaveBizTipsInfos(Context ctx, string bizHost, List<IBizTipsInfos> tips)
        {
            Dictionary<string, bool> result = null;
            ExecuteSvrMethod(ctx, (svr) => {
                result = svr.SaveBizTipsInfos(ctx, bizHost, tips);
            });
            return result;
        }

        /// <summary>
        /// Returns true when ctx is null, because the callback that would overwrite ret never runs.
        /// </summary>
        public static bool UpdateBizTipsInfosField(Context ctx, string bizHost, KDBatchUpdateParameter param)
        {
            bool ret = true;
            ExecuteSvrMethod(ctx, (svr) => {
                ret = svr.UpdateBizTipsInfosField(ctx, bizHost, param);
            });
            return ret;
        }

        public static Dictionary<string, bool> SaveInvestigates(Context ctx, string bizHost, List<KDBizTipsInvestigate> invstes)
        {
            Dictionary<string, bool> ret = null;
            ExecuteSvrMethod(ctx, (svr) => {
                ret = svr.SaveInvestigates(ctx, bizHost, invstes);
            });
            return ret;
        }

        public static Dictionary<string, KDBizTipsInvestigate> GetInvestigates(Context ctx, string bizHost, KDBizTipInvestigateQueryParameter param)
        {
            Dictionary<string, KDBizTipsInvestigate> ret = null;
            ExecuteSvrMethod(ctx, (svr) => {
                ret = svr.GetInvestigates(ctx, bizHost, param);
            });
            return ret;
        }

        /// <summary>
        /// Queries at most 20 unhit tips with UnhitUploadType 0, bypassing the cache. The result is
        /// null when the service returns nothing.
        /// </summary>
        public static List<IBizTipsInfos> GetNewUnhitBizTipsInfos(Context ctx, string bizHost)
        {
            List<IBizTipsInfos> rets = null;
            var param = new KDBizTipsQueryParameter()
            {
                DataSrcType = "Biz_GetBizTipsInfos",
                UnhitUploadType = 0,
                UnhitType = 1,
                ModifyDate = DateTime.MinValue,
                QueryLimit = 20,
                NoCache = true,
                ExcludeCreatedOrTemp = false
            };

            var bizInfos = GetBizTipsInfos(ctx, bizHost, param);
            if (bizInfos != null)
            {
                var tmpTips = bizInfos as IDictionary<string, IBizTipsInfos>;
                // Removes the entry stored under this key from the returned dictionary before its
                // values become the list, so that entry is never uploaded.
                tmpTips.Remove("__KD_BOS_UPDATE_FLAG");
                rets = tmpTips.Values.ToList();
            }

            return rets;
        }

        /// <summary>
        /// Queries at most 30 investigates with UploadType 0, bypassing the cache; the result is
        /// null when the service returns nothing.
        /// </summary>
        public static List<KDBizTipsInvestigate> GetNewInvestigates(Context ctx, string bizHost)
        {
            List<KDBizTipsInvestigate> rets = null;
            var param = new KDBizTipInvestigateQueryParameter()
            {
                DataSrcType = "Biz_GetInvestigates",
                NoCache = true,
                QueryLimit = 30,
                UploadType = 0,
            };

            var bizInvestigates = GetInvestigates(ctx, bizHost, param);
            if (bizInvestigates != null)
            {
                rets = bizInvestigates.Values.ToList();
            }

            return rets;
        }

        /// <summary>
        /// Sets FIsUnhitUpload to true in T_BOS_BIZTIPS for each FID whose result is true. For
        /// example, {a:true, b:false} updates only a. A null or empty map does nothing, while a map
        /// with only false values still sends an update with no keys.
        /// </summary>
        public static void UpdateBizTipsUploadStatus(Context ctx, string bizHost, IDictionary<string, bool> sret)
        {
            if (sret == null || sret.Count == 0)
            {
                return;
            }

            var retKeys = sret.Where(item => { return item.Value; }).Select(item => { return item.Key; }).ToArray();

            var param = new KDBatchUpdateParameter {
                DataSrcType = "Biz_UpdateBizTipsInfosField",
                Keys = retKeys,
                PropertyName = "FIsUnhitUpload",
                DBType = KDDbType.Boolean,
                Value = true,
                KeyFieldName = "FID",
                TableName = "T_BOS_BIZTIPS",
            };

            UpdateBizTipsInfosField(ctx, bizHost, param);
        }

        /// <summary>
        /// Same as UpdateBizTipsUploadStatus, but sets FIsUpload in T_BOS_BIZTIPS_INVE for the
        /// accepted investigate ids.
        /// </summary>
        public static void UpdateInvestigatesUploadStatus(Context ctx, string bizHost, IDictionary<string, bool> sret)
        {
            if (sret == null || sret.Count == 0)
            {
                return;
            }

            var retKeys = sret.Where(item => { return item.Value; }).Select(item => { return item.Key; }).ToArray();

            var param = new KDBatchUpdateParameter
            {
                DataSrcType = "Biz_UpdateBizTipsInvestigatesField",
                Keys = retKeys,
                PropertyName = "FIsUpload",
                DBType = KDDbType.Boolean,
                Value = true,
                KeyFieldName = "FID",
                TableName = "T_BOS_BIZTIPS_INVE",
            };

            UpdateBizTipsInfosField(ctx, bizHost, param);
        }
    }
}
