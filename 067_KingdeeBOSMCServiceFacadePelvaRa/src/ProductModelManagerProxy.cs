/*
 * Client-side proxy for the remote product model (license) service. Most public methods send their
 * arguments to the service by method name through the routing proxy base and return the typed
 * reply unchanged. GetProductModel and GetProductCustomNameForCache also use a read-through cache
 * in CacheUtil. That cache is partitioned by the context's DBId under the GetProductModel region,
 * so repeat lookups within one database can skip the remote call. GetProductModelByMC writes to
 * that same slot but never reads it. The other methods cover genuineness and cloud checks,
 * heartbeat timing, user and mobile loans and returns, kick-offs, and registration of logged-on
 * users.
 */
using Kingdee.BOS.ProductModel;
using Kingdee.BOS.ServiceFacade.PelvaRaFx;
using Kingdee.BOS.ServiceFacade.BrariRia;
using System;
using System.Collections.Generic;
using Kingdee.BOS.Resource;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.MC.ServiceFacade.PelvaRa
{
    /// <summary>
    /// 
    /// <remarks>
    /// description: 产品授权API
    /// </remarks>
    /// </summary>
    public class ProductModelManagerProxy : RouterServiceProxy
    {


        /// <summary>
        /// Returns the static name, so this property and OnSetServiceName below always agree on
        /// which remote service stub is addressed.
        /// </summary>
        protected override string ServiceName
        {
            get { return _ServiceName; }
        }

        /// <summary>
        /// Copies the same static name into the base class's serviceName field. Static field
        /// initializers run before any instance is built, so the value is already set whenever the
        /// base invokes this hook.
        /// </summary>
        protected override void OnSetServiceName()
        {
            serviceName = _ServiceName;
        }
        #region 获取许可减少 GetProductModel的远程调用次数
        /// <summary>
        /// Cache region used both for product model results and for the cached custom product name.
        /// Entries inside it are further keyed by DBId and a per-tenant key.
        /// </summary>
        private static string ProductModelRegion = "GetProductModel";
        private static string CustomNameRegion = "CustomName";

        private static string _ServiceName = "Kingdee.BOS.MC.ServiceFacade.ServicesStub.ProductModelManagerService";

        /// <summary>
        /// 获取产品型号（包含许可、用户等信息）
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public ResultInfo<KDProduct> GetProductModel(Context ctx, string strTenantId = null)
        {
            // Delegates with isReLoadLicByKDCloud set to false, so this overload always tries the
            // cache first. It needs no filled-in default for one- or two-argument calls, so it is
            // the overload chosen for GetProductModel(ctx) and GetProductModel(ctx, id).
            return GetProductModel(ctx, strTenantId, false);
        }

        /// <summary>
        /// 获取产品型号（包含许可、用户等信息）
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public ResultInfo<KDProduct> GetProductModel(Context ctx, string strTenantId, bool isReLoadLicByKDCloud = false)
        {
            // Cache key is the explicit tenant when non-empty, otherwise the context's tenant. For
            // example, a null or empty strTenantId with ctx.TenantId "T1" gives key "T1". The
            // tenant only picks the cache slot; the remote call below passes null in that argument
            // position.
            string strCacheTenantId = !string.IsNullOrEmpty(strTenantId) ? strTenantId : ctx.TenantId;
            // A forced reload skips the cache read. A successful result is still written back
            // below, so a forced call refreshes the entry for later callers.
            if (!isReLoadLicByKDCloud)
            {
                ///////////////////////////////////////////////////////////////////////
                // 如果缓存中存在未过期的LicenseInfo，就优先从缓存中获取，这样，可以减少重复调用Api提升请求的响应速度
                object cacheObj = CacheUtil.GetCache(ctx.DBId, ProductModelRegion, strCacheTenantId);
                // Any cached object ends the method here without a remote call. This class only
                // ever stores successful results, so a failed lookup is not served from cache.
                if (cacheObj != null)
                {
                    // The as-cast yields null instead of throwing if the slot holds an object of
                    // another type.
                    return cacheObj as ResultInfo<KDProduct>;
                }
            }
            /////////////////////////////////////////////
            // 如果设置的timeout太小，并且服务器注册的用户比较多，就会导致有些应用获取的用户信息不完整；
            base.TimeOut = new TimeSpan(0, 5, 0);
            // Sends the context, a null and the reload flag, under the five-minute timeout set
            // just above. The longer timeout lets a server with many registered users return
            // complete user information.
            ResultInfo<KDProduct> requestResult = base.ExecuteService<ResultInfo<KDProduct>>(
                                                 "GetProductModel",
                                                 ctx, null, isReLoadLicByKDCloud);
            // A null reply means no license came back at all, so a localized timeout error is
            // thrown instead of returning null. A non-null but unsuccessful reply is returned to
            // the caller uncached.
            if (requestResult == null)
            {
                //说明没有从云端成功获取到许可，可能时网络没有连接成功，或者产品服务及操作超时
                throw new Exception(ResManager.LoadKDString(@"获取许可超时，请检查ERP服务器与许可云服务（api.license-cloud.example）的网络连接！", "0025576000008131", SubSystemType.BOS));
            }
            //加入缓存
            if (requestResult.Successful)
            {
                // Only successful results are cached, so a failed lookup is tried remotely again
                // on the next call.
                CacheUtil.SetCache(ctx.DBId, ProductModelRegion, strCacheTenantId, requestResult);
            }
            //返回请求结果
            return requestResult;
        }
        #endregion
        /// <summary>
        /// 获取产品型号（包含许可、用户等信息）
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public ResultInfo<KDProduct> GetProductModelByMC(Context ctx, string strTenantId = null)
        {
            // Uses the same key rule as GetProductModel: the explicit tenant when non-empty, else
            // ctx.TenantId.
            string strCacheTenantId = !string.IsNullOrEmpty(strTenantId) ? strTenantId : ctx.TenantId;
            // Always calls the service, passing only the context, and never reads the cache. The
            // reply lands in the slot GetProductModel reads, so a later GetProductModel for that
            // database and tenant returns it without a remote call.
            ResultInfo<KDProduct> requestResult = base.ExecuteService<ResultInfo<KDProduct>>(
                                                 "GetProductModel", ctx);

            //加入缓存
            if (requestResult.Successful)
            {
                CacheUtil.SetCache(ctx.DBId, ProductModelRegion, strCacheTenantId, requestResult);
            }
            //返回请求结果
            return requestResult;
        }

        /// <summary>
        /// 根据License号取得当前请求的请求Id（用于心跳、升级等不同模块的区分）
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public ResultInfo<string> GetRequestId(Context ctx)
        {
            // Sends only the context. Which module a request id belongs to is settled by the
            // service, not here.
            return base.ExecuteService<ResultInfo<string>>("GetRequestId", ctx);
        }

        /// <summary>
        /// 加密锁以及数据中心数据是否正版。并且添加临时许可
        /// </summary>
        /// <returns></returns>
        public ResultInfo<bool> IsGenuine(Context ctx)
        {
            return base.ExecuteService<ResultInfo<bool>>("IsGenuine", ctx);
        }

        /// <summary>
        /// 通过云验证码或者锁号获取激活码
        /// </summary>
        /// <returns></returns>
        public ResultInfo<string> GetActitityCode(Context ctx)
        {
            return base.ExecuteService<ResultInfo<string>>("GetActitityCode", ctx);
        }

        /// <summary>
        /// 依据锁获取云验证参数
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public ResultInfo<string> GetCloudValidatePara(Context ctx)
        {
            return base.ExecuteService<ResultInfo<string>>("GetCloudValidatePara", ctx);
        }

        /// <summary>
        /// 云验证价格与产品是否匹配
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="mCloudVInfo"></param>
        /// <returns></returns>
        public ResultInfo ValidateMCloudVInfo(Context ctx, JSONObject mCloudVInfo)
        {
            return base.ExecuteService<ResultInfo>("ValidateMCloudVInfo", ctx, mCloudVInfo);
        }

        /// <summary>
        /// 获取产品名称
        /// </summary>
        /// <returns></returns>
        public ResultInfo<string> GetProductCustomName(Context ctx)
        {
            ResultInfo<string> retVal = base.ExecuteService<ResultInfo<string>>("GetProductCustomName", ctx);

            return retVal;
        }

        /// <summary>
        /// 获取产品名称，可以缓存
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public ResultInfo<string> GetProductCustomNameForCache(Context ctx)
        {
            // The key embeds the tenant: tenant "T1" gives "GetProductCustomName-T1". This keeps
            // these entries apart from the plain tenant keys that GetProductModel stores in the
            // same region.
            string cacheKey = string.Format("GetProductCustomName-{0}", ctx.TenantId);
            object cacheObj = CacheUtil.GetCache(ctx.DBId, ProductModelRegion, cacheKey);
            if (cacheObj != null)
            {
                return cacheObj as ResultInfo<string>;
            }
            // On a cache miss the service is called with the context only; the tenant is used only
            // to build the local key.
            ResultInfo<string> retVal = base.ExecuteService<ResultInfo<string>>("GetProductCustomName", ctx);

            ///////////////////////////////////////////////////////////////////////
            // 如果获取到信息，就添加到缓存里
            // 按租户ID缓存
            if (retVal != null && retVal.Successful && !string.IsNullOrEmpty(retVal.Result))
            {
                // Caches only a non-null, successful reply whose name is non-empty. A failure or
                // an empty name leaves the slot empty, so later calls keep going to the service
                // until a real name comes back.
                CacheUtil.SetCache(ctx.DBId, ProductModelRegion, cacheKey, retVal);
            }
            ///////////////////////////////////////////////////////////////////////
            return retVal;
        }

        /// <summary>
        /// 是否进行过三方市场验证
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public ResultInfo<bool> HasBeenCMCloudValidated(Context ctx)
        {
            return base.ExecuteService<ResultInfo<bool>>("HasBeenCMCloudValidated", ctx);
        }

        /// <summary>
        /// 三方市场验证
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="mCloudAInfo"></param>
        /// <returns></returns>
        public ResultInfo ValidateMCloudAInfo(Context ctx, string mCloudAInfo)
        {
            return base.ExecuteService<ResultInfo>("ValidateMCloudAInfo", ctx, mCloudAInfo);
        }

        /// <summary>
        /// 是不是该发送心跳了
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="force">是否强制发送</param>
        /// <returns></returns>
        public ResultInfo<bool> NeedContinueSend(Context ctx, bool force = false)
        {
            // force defaults to false and is passed through unchanged. The reply tells the caller
            // whether a heartbeat should be sent now.
            return this.ExecuteService<ResultInfo<bool>>("NeedContinueSend", ctx, force);
        }

        /// <summary>
        /// 存储租借手机信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="appId"></param>
        /// <param name="device"></param>
        /// <returns></returns>
        public ResultInfo LoanByMobileDevice(Context ctx, string appId, MobileDevice device)
        {
            return this.ExecuteService<ResultInfo>("LoanByMobileDevice", ctx, appId, device);
        }

        /// <summary>
        /// 存储租借用户信息
        /// </summary>
        /// <param name="appContext"></param>
        /// <param name="userInfo"></param>
        /// <param name="pkgId"></param>
        /// <param name="domainId"></param>
        /// <returns></returns>
        public ResultInfo LoanByUser(Context appContext, LoggedOnUserInfo userInfo, string pkgId, string domainId)
        {
            return this.ExecuteService<ResultInfo>("LoanByUser", appContext, userInfo, pkgId, domainId);
        }

        /// <summary>
        /// 把租借的用户信息存储到许可服务
        /// </summary>
        /// <param name="ctx">平台管理中心的上下文</param>
        /// <param name="userInfo">用户信息</param>
        /// <param name="pkgId">包Id</param>
        /// <param name="domainId">域Id</param>
        /// <returns></returns>
        public ResultInfo ReturnByUser(Context ctx, LoggedOnUserInfo userInfo, string pkgId, string domainId)
        {
            return this.ExecuteService<ResultInfo>("ReturnByUser", ctx, userInfo, pkgId, domainId);
        }

        /// <summary>
        /// Passes the user token and the bForced flag exactly as given; neither is checked locally.
        /// </summary>
        public ResultInfo KickOffUser(Context ctx, string userToken, bool bForced)
        {
            return this.ExecuteService<ResultInfo>("KickOffUser", ctx, userToken, bForced);
        }

        /// <summary>
        ///注册云ProductModel信息和租借信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public ResultInfo SyncProductModel(Context ctx, string strBusinessSiteHost,
            Dictionary<string, Dictionary<string, List<LoggedOnUserInfo>>> dataStatus)
        {
            // Sends the business site host and the nested dictionary of logged-on user lists as
            // they are, in one call.
            return this.ExecuteService<ResultInfo>("SyncProductModel", ctx, strBusinessSiteHost, dataStatus);
        }

        /// <summary>
        /// 返回异地的被踢掉的用户信息
        /// </summary>
        /// <returns></returns>
        public ResultInfo<List<LoggedOnUserInfo>> GetKickedOffUsers(Context ctx, string strBusinessSiteHost)
        {
            // Sends the context and the business site host, and returns the service's list of
            // kicked-off users wrapped in ResultInfo.
            return this.ExecuteService<ResultInfo<List<LoggedOnUserInfo>>>("GetKickedOffUsers",
                ctx, strBusinessSiteHost);
        }

        /// <summary>
        /// 检验租借手机数量是否大于mobileLimit
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public ResultInfo<bool> CheckMobileDevicesInfo(Context ctx)
        {
            return this.ExecuteService<ResultInfo<bool>>("CheckMobileDevicesInfo", ctx);
        }

        /// <summary>
        /// 获取最简单的产品型号信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public ResultInfo<BusinessEntity.KDSimpleProduct> GetSimpleProductInfo(Context ctx)
        {
            return this.ExecuteService<ResultInfo<BusinessEntity.KDSimpleProduct>>("GetSimpleProductInfo", ctx);
        }

        /// <summary>
        /// Like the other one-line methods, it sends only the context and returns the service's
        /// reply as received.
        /// </summary>
        public ResultInfo<bool> ValidateProductFail(Context ctx)
        {
            return base.ExecuteService<ResultInfo<bool>>("ValidateProductFail", ctx);
        }

        public ResultInfo<KDProduct> GetCurrentISVKDProduct(Context ctx)
        {
            return base.ExecuteService<ResultInfo<KDProduct>>("GetCurrentISVKDProduct", ctx);
        }

        public bool IsPublicCloud(Context ctx)
        {
            return base.ExecuteService<bool>("IsPublicCloud", ctx);
        }

        public List<LoggedOnUserInfo> GetLoggedOnUsers(Context ctx, string tenantId)
        {
            return this.ExecuteService<List<LoggedOnUserInfo>>("GetLoggedOnUsers", ctx, tenantId);
        }

        public BusinessEntity.ResultInfo RemoveRegUser(Context ctx, string tenantId, string dataCenterID, long[] userIds)
        {
            return this.ExecuteService<BusinessEntity.ResultInfo>("RemoveRegUser", ctx, tenantId, dataCenterID, userIds);
        }

        public BusinessEntity.ResultInfo<List<LoggedOnUserInfo>> AddLogging(Context ctx, string tenantId, LoggedOnUserInfo userInfo)
        {
            return this.ExecuteService<BusinessEntity.ResultInfo<List<LoggedOnUserInfo>>>("AddLogging", ctx, tenantId, userInfo);
        }

        public List<LoggedOnUserInfo> GetLoggings(Context ctx, string tenantId)
        {
            return this.ExecuteService<List<LoggedOnUserInfo>>("GetLoggings", ctx, tenantId);
        }

        public BusinessEntity.ResultInfo UpdateUserKickInfo(Context ctx, string tenantId, List<string> usertoken)
        {
            return this.ExecuteService<BusinessEntity.ResultInfo>("UpdateUserKickInfo", ctx, tenantId, usertoken);
        }

        public BusinessEntity.ResultInfo RegisterUser(Context ctx, List<LoggedOnUserInfo> userGroups)
        {
            return this.ExecuteService<BusinessEntity.ResultInfo>("RegisterUser", ctx, userGroups);
        }

        /// <summary>
        /// Takes the same argument shape as RemoveRegUser: tenant, data center id and user ids,
        /// forwarded in that order.
        /// </summary>
        public BusinessEntity.ResultInfo AntiDisableRegUser(Context ctx, string tenantId, string dataCenterID, long[] userIds)
        {
            return this.ExecuteService<BusinessEntity.ResultInfo>("AntiDisableRegUser", ctx, tenantId, dataCenterID, userIds);
        }

        public BusinessEntity.ResultInfo<JSONArray> LoadLicRefInfo(Context ctx, string softwareCode)
        {
            BusinessEntity.ResultInfo<JSONArray> retVal = this.ExecuteService<BusinessEntity.ResultInfo<JSONArray>>("LoadLicRefInfo", ctx, softwareCode);
            return retVal;
        }

        public BusinessEntity.ResultInfo ResetRegisterUser(Context ctx, string dataCenterId, List<LoggedOnUserInfo> userGroups, string tenantId = "")
        {
            return this.ExecuteService<BusinessEntity.ResultInfo>("ResetRegisterUser", ctx, dataCenterId, userGroups);
        }

        public BusinessEntity.ResultInfo<bool> IsLoggedIn(Context ctx, string tenantId, LoggedOnUserInfo userInfo)
        {
            return this.ExecuteService<BusinessEntity.ResultInfo<bool>>("IsLoggedIn", ctx, tenantId, userInfo);
        }

        /// <summary>
        /// Unlike IsPublicCloud, it takes no context and sends no arguments to the service.
        /// </summary>
        public bool IsPublicCloudByClient()
        {
            return base.ExecuteService<bool>("IsPublicCloudByClient");
        }

        /// <summary>
        /// 获取满足条件的在线人数
        /// </summary>
        /// <param name="queryPara"></param>
        /// <returns></returns>
        public int GetLoggedOnUsersCount(BusinessEntity.ManageCenter.LoggedOnUserQueryPara queryPara)
        {
            // Sends only the query parameters, with no context, and returns the count computed by
            // the service.
            return ExecuteService<int>("GetLoggedOnUsersCount", queryPara);
        }
    }
}
