/*
 * Forwards business-tip and tip-investigation operations to the management site, whose address
 * comes from the current configuration, through a new BizTipsServiceProxy for each call.
 * ConCurrencyRefreshOnly either refreshes locally when this process is the management site or
 * hands RefreshBizTipsInfos to the concurrency runner. RefreshBizTipsInfos pulls the global tips
 * into the tips manager's cache and then marks the refresh jobs as run. GetMCNewUnhitBizTipsInfos
 * and GetMCNewInvestigates read small batches of records not yet uploaded. The two
 * Update...UploadStatus methods take a key-to-success dictionary, the shape the Save methods
 * return, and flag only the succeeded keys as uploaded.
 */
using Kingdee.BOS.BizTipsInfo;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Log;
using Kingdee.BOS.MC.ServiceFacade.PelvaRa;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.ServiceHelper
{
    /// <summary>
    /// 平台运营中心-提示信息服务代理辅助类
    /// </summary>
    public static class BizTipsInfosMCHelper
    {
        /// <summary>
        /// The address is read again on every call, so every proxy call below targets whatever
        /// address the configuration reports at that moment.
        /// </summary>
        private static string GetHost()
        {
            //数据中心地址
            string managementSiteUrl = KDConfiguration.Current.ManagementSiteUrl;
            return managementSiteUrl;
        }

        /// <summary>
        /// No proxy instance is shared between calls; HostURL is set here before the caller invokes
        /// any service method on it.
        /// </summary>
        private static BizTipsServiceProxy GetMCService()
        {
            //设置代理服务请求地址
            BizTipsServiceProxy service = new BizTipsServiceProxy(); 
            service.HostURL = GetHost();
            return service;
        }

        public static void ConCurrencyRefreshOnly()
        {
            try
            {
                // A null context ends the method quietly, with no refresh and no log entry.
                var ctx = DataCenterService.GetManagementDataCenterContext(string.Empty);
                if (ctx != null)
                {
                    // The management site refreshes directly; any other server goes through
                    // CheckToRun under the same job name that RefreshBizTipsInfos later marks with
                    // UpdateConCurrencyRun.
                    bool isDcServer = KDConfiguration.Current.IsManagementSite;
                    if (isDcServer)
                    {
                        BizTipsInfosHelper.ConCurrencyRefreshOnly(ctx);
                    }
                    else//远程调用数据中心服务器
                    {
                        BizTipsInfosHelper.CheckToRun("ConCurrencyRefreshOnly", context =>
                        {
                            RefreshBizTipsInfos(context);
                        }, ctx);
                    }
                }
            }
            catch (Exception ex) //捕获异常，防止线程终止后，整个站点程序池被回收
            {
                // Only the exception message is logged and the exception is swallowed, so callers
                // never see a failed refresh.
                Logger.Info("BOS", typeof(BizTipsInfosMCHelper).FullName + ".ConCurrencyRefreshOnly()" + ex.Message, true);
            }
        }

        /// <summary>
        /// 刷新全局提示信息对象缓存
        /// </summary>
        public static void RefreshBizTipsInfos(Context ctx = null)
        {
            try
            {
                // ctx defaults to null and is passed as is both to GetInstance and to
                // BackgroundInvoke.
                var manager = KDBizTipsManager.GetInstance(ctx);
                var host = GetHost();
                // Inside the delegate the order is query, cache replacement, then the run marks,
                // so the jobs are only marked after the cache holds the new tips.
                manager.BackgroundInvoke(context =>
                {
                    var param = new KDBizTipsQueryParameter(false, context);
                    //参数设置
                    param.DataSrcType = "Biz_GetBizTipsInfos";
                    param.DocumentStatus = string.Empty;
                    param.ForbidStatus = string.Empty;
                    param.ExtendType = -1;// 0:标准提示，1：扩展提示
                    param.ExcludeCreatedOrTemp = true;
                    param.UnhitType = 0;
                    param.UnhitUploadType = -1; //全局查询
                    //指定全局提示服务器到上面查询
                    var tips = GetMCBizTipsInfos(param);
                    // The whole dictionary from the management site becomes the cache contents,
                    // including whatever extra keys the service adds.
                    manager.SetBizTipsInfosCache(tips);
                    //执行并发Run，保证立刻写入进去，不至于下面查询时无记录
                    BizTipsInfosHelper.UpdateConCurrencyRun("ConCurrencyUpAndDown", context);
                    BizTipsInfosHelper.UpdateConCurrencyRun("ConCurrencyRefreshOnly", context); //上下限与刷新合并

                }, ctx);

            }
            catch (Exception ex) //捕获异常，防止线程终止后，整个站点程序池被回收
            {
                // Same swallowing as in ConCurrencyRefreshOnly: a failure to start the background
                // work is logged and dropped.
                Logger.Info("BOS", typeof(BizTipsInfosMCHelper).FullName + ".RefreshBizTipsInfos()" + ex.Message, true);
            }
        }

        /// <summary>
        /// 获取提示信息对象(代理调用MC服务器提示信息服务)
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public static IDictionary<string, IBizTipsInfos> GetMCBizTipsInfos(KDBizTipsQueryParameter param)
        {
            string host = GetHost();
            var service = GetMCService();
            // The host is passed both as the proxy's HostURL and as the first argument of the
            // service call.
            IDictionary<string, IBizTipsInfos> tips = service.GetBizTipsInfos(host,param);
            return tips;
        }

        /// <summary>
        /// 保存提示记录(代理调用MC服务器提示信息服务)
        /// </summary>
        public static Dictionary<string, bool> SaveMCBizTipsInfos(List<IBizTipsInfos> tips)
        {
            string host = GetHost();
            var service = GetMCService();
            // The returned dictionary maps each record key to whether it saved, the input shape
            // UpdateMCBizTipsUploadStatus expects.
            var ret = service.SaveBizTipsInfos(host, tips);
            return ret;
        }

        /// <summary>
        /// 获取提示信息最大修改日期(代理调用MC服务器提示信息服务)
        /// </summary>
        public static DateTime GetMCBizTipsLastDate()
        {
            string host = GetHost();
            var service = GetMCService();
            var lastDate = service.GetBizTipsLastDate(host);
            return lastDate;
        }

        /// <summary>
        /// 更新提示信息标识(代理调用MC服务器提示信息服务)
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public static bool UpdateMCBizTipsInfosField(KDBatchUpdateParameter param)
        {
            bool ret = true;
            string host = GetHost();
            var service = GetMCService();
            // The proxy's answer replaces the initial value, so the result is always the service's
            // own.
            ret = service.UpdateBizTipsInfosField(host, param);
            return ret;
        }

        /// <summary>
        /// 保存提示调查数据(代理调用MC服务器提示信息服务)
        /// </summary>
        /// <param name="invstes"></param>
        public static Dictionary<string, bool> SaveMCInvestigates(List<KDBizTipsInvestigate> invstes)
        {
            Dictionary<string, bool> ret = null;
            string host = GetHost();
            var service = GetMCService();
            ret = service.SaveInvestigates(host, invstes);
            return ret;
        }

        /// <summary>
        /// 获取已调查提示数据(代理调用MC服务器提示信息服务)
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public static Dictionary<string, KDBizTipsInvestigate> GetMCInvestigates(KDBizTipInvestigateQueryParameter param)
        {
            Dictionary<string, KDBizTipsInvestigate> ret = null;
            string host = GetHost();
            var service = GetMCService();
            ret = service.GetInvestigates(host, param);
            return ret;
        }

        /// <summary>
        /// 获取未命中提示付费信息(代理调用MC服务器提示信息服务)
        /// </summary>
        public static List<IBizTipsInfos> GetMCNewUnhitBizTipsInfos()
        {
            List<IBizTipsInfos> tips = null;
            var param = new KDBizTipsQueryParameter()
            {
                DataSrcType = "MC_GetBizTipsInfos",
                UnhitUploadType = 0,
                UnhitType = 1,
                ModifyDate = DateTime.MinValue,
                QueryLimit = 20,
                NoCache = true,
                ExcludeCreatedOrTemp = false
            };
            // Reads at most 20 tips that are unhit (UnhitType 1) and not yet uploaded
            // (UnhitUploadType 0), from any modify date, bypassing the cache.
            var rows = GetMCBizTipsInfos(param);
            if (rows != null)
            {
                var dict = rows;
                // The key is removed from the dictionary the proxy returned, in place; if it is
                // absent the call changes nothing.
                dict.Remove("__KD_BOS_UPDATE_FLAG");//移除更新用的查询标识
                tips = dict.Values.ToList();
            }
            // Null when the service returned null; otherwise a list that may be empty.
            return tips;
        }

        /// <summary>
        /// 更新未命中提示上传状态(代理调用MC服务器提示信息服务)
        /// </summary>
        /// <param name="sret">保存信息结果标识</param>
        public static void UpdateMCBizTipsUploadStatus(IDictionary<string,bool> sret)
        {
            // Only succeeded keys are kept, e.g. {"A": true, "B": false} yields ["A"]; a null sret
            // makes Where throw, and an all-false input still sends an update with an empty key
            // array.
            var keys = sret.Where(item => item.Value == true).Select(item => item.Key).ToArray();
            var param = new KDBatchUpdateParameter()
            {
                DataSrcType = "MC_UpdateMCBizTipsInfosField",
                Keys = keys,
                PropertyName = "FIsUnhitUpload",
                DBType = KDDbType.Boolean,
                Value = true,
                KeyFieldName = "FID",
                TableName = "T_BOS_BIZTIPS"
            };
            // The bool result of the update is discarded, so a failed flag update goes unnoticed
            // here.
            UpdateMCBizTipsInfosField(param);
        }

        /// <summary>
        /// 获取调查资料
        /// </summary>
        /// <returns></returns>
        public static List<KDBizTipsInvestigate> GetMCNewInvestigates()
        {
            List<KDBizTipsInvestigate> kdbossInvestigatesList = null;
            var param = new KDBizTipInvestigateQueryParameter()
            {
                DataSrcType = "MC_GetMCInvestigates",
                NoCache = true,
                QueryLimit = 30,
                UploadType = 0
            };
            // Reads at most 30 investigations with UploadType 0, bypassing the cache; null from
            // the service gives a null list.
            var kdbossInvestigates = GetMCInvestigates(param);
            if (kdbossInvestigates != null)
            {
                kdbossInvestigatesList = kdbossInvestigates.Values.ToList();
            }
            return kdbossInvestigatesList;
        }

        public static void UpdateMCInvestigatesUploadStatus(IDictionary<string, bool> sret)
        {
            // Same filtering as UpdateMCBizTipsUploadStatus, but it sets FIsUpload in the
            // investigation table.
            var keys = sret.Where(item => item.Value == true).Select(item => item.Key).ToArray();
            var param = new KDBatchUpdateParameter()
            {
                DataSrcType = "MC_UpdateMCBizTipsInvestigatesField",
                Keys = keys,
                PropertyName = "FIsUpload",
                DBType = KDDbType.Boolean,
                Value = true,
                KeyFieldName = "FID",
                TableName = "T_BOS_BIZTIPS_INVE"
            };
            // Investigations go through the same field-update call as tips; only DataSrcType, the
            // table and the column differ.
            UpdateMCBizTipsInfosField(param);
        }

    }
}
