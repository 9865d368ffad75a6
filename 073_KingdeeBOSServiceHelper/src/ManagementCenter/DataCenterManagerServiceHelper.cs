/*
 * Static pass-through helpers for data center management: each method acquires an
 * IDataCenterManagerService through ServiceFactory.GetDataCenterManagerService, forwards its
 * arguments, keeps the result in a local, closes the service in finally and returns the local
 * afterwards. Every method acquires the service with the same literal argument, never with a
 * caller's Context, even when a Context is forwarded to the service method. The methods cover data
 * center info lookups, Context builders for management, business and read-only databases, version
 * queries, list queries and a few checks. No state is shared between calls.
 */
using System.Collections.Generic;
using System.Data;
using Kingdee.BOS.Util;
using Kingdee.BOS.DataCenterInfo;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.BusinessEntity.ManageCenter;
using Kingdee.BOS.Authentication;
using Kingdee.BOS.Core.DataCenter;
using Kingdee.BOS.Contracts.ManagementCenter;
using Kingdee.BOS.Contracts;


namespace Kingdee.BOS.ServiceHelper.ManagementCenter
{
    /// <summary>
    /// 数据中心管理服务帮助类
    /// </summary>
    public class DataCenterManagerServiceHelper
    {
        /// <summary>
        /// 获取数据中心信息
        /// </summary>
        /// <param name="dataCenterId">数据中心ID</param>
        /// <returns>返回数据中心设置信息</returns>
        public static AbstarctDataCenterInfo GetBusinessDataCenterInfo(string dataCenterId)
        {
            // Initialized to null so it is definitely assigned for the return after finally; if
            // the service throws, the exception propagates, so null comes back only when the
            // service returns null. The same holds for the methods below.
            AbstarctDataCenterInfo dbInfo = null;
            // Acquisition sits outside try: if it throws, CloseService is not called and the
            // exception reaches the caller directly.
            IDataCenterManagerService service = ServiceFactory.GetDataCenterManagerService("");
            try
            {
                // The id is forwarded unchanged; no null or empty check happens here.
                dbInfo = service.GetBusinessDataCenterInfo(dataCenterId);
            }
            finally
            {
                // CloseService runs on both success and exception, after the service call has
                // stored its value in the local.
                ServiceFactory.CloseService(service);
            }
            return dbInfo;
        }

        /// <summary>
        /// 批量获取账套信息
        /// </summary>
        /// <param name="lstDataCenterId"></param>
        /// <returns></returns>
        public static List<AbstarctDataCenterInfo> GetBusinessDataCenterInfoByIds(List<string> lstDataCenterId)
        {
            List<AbstarctDataCenterInfo> dataCenterInfoList = null;
            IDataCenterManagerService service = ServiceFactory.GetDataCenterManagerService("");
            try
            {
                // The id list is forwarded as is; how unknown or duplicate ids affect the result
                // is left to the service.
                dataCenterInfoList = service.GetBusinessDataCenterInfoByIds(lstDataCenterId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
            return dataCenterInfoList;
        }

        /// <summary>
        /// 获取管理数据中心上下方对象
        /// </summary>
        /// <returns>返回管理数据中心上下方对象</returns>
        public static Context GetManagementDataCenterContext()
        {
            Context ctx = null;
            IDataCenterManagerService service = ServiceFactory.GetDataCenterManagerService("");
            try
            {
                // Takes no argument: which management data center is meant is decided entirely by
                // the service.
                ctx = service.GetManagementDataCenterContext();
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
            return ctx;
        }

        /// <summary>
        /// 获取对应数据库类型的数据中心
        /// </summary>
        /// <param name="dataBaseCategory"></param>
        /// <returns></returns>
        public static Context GetDataCenterContext(Context.DataBaseCategory dataBaseCategory, string dataCenterId = null)
        {
            Context dataCenterContext = null;
            IDataCenterManagerService service = ServiceFactory.GetDataCenterManagerService("");
            try
            {
                // dataCenterId is optional and forwarded even when null, so the service alone
                // decides how a missing id narrows the choice within the given database category.
                dataCenterContext = service.GetDataCenterContext(dataBaseCategory, dataCenterId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
            return dataCenterContext;
        }

        /// <summary>
        /// 获取数据中心上下方对象
        /// </summary>
        /// <param name="dataCenterID">数据中心ID</param>
        /// <returns>返回数据中心上下方对象</returns>
        public static Context GetDataCenterContextByID(string dataCenterID)
        {
            Context dataCenterContext = null;
            IDataCenterManagerService service = ServiceFactory.GetDataCenterManagerService("");
            try
            {
                // One of three ways to get a data center Context from this service: by id here, by
                // a full info object in GetBusinessDataCenterContext, and by number in
                // GetDataCenterContextByNum.
                dataCenterContext = service.GetDataCenterContextByID(dataCenterID);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
            return dataCenterContext;
        }

        /// <summary>
        /// 根据业务类数据中心对象获取业务数据中心数据库连接上下文对象
        /// </summary>
        /// <param name="dcInfo">业务数据中心设置对象</param>
        /// <returns>业务数据中心数据库连接上下文对象</returns>
        public static Context GetBusinessDataCenterContext(AbstarctDataCenterInfo dcInfo)
        {
            Context dataCenterContext = null;
            IDataCenterManagerService service = ServiceFactory.GetDataCenterManagerService("");
            try
            {
                // dcInfo is forwarded as an object, so no id lookup happens in this helper.
                dataCenterContext = service.GetBusinessDataCenterContext(dcInfo);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
            return dataCenterContext;
        }

        /// <summary>
        /// 根据数据中心号获取数据中心数据库连接上下文对象
        /// </summary>
        /// <param name="number">数据中心</param>
        /// <returns>数据中心数据库连接上下文对象</returns>
        public static Context GetDataCenterContextByNum(string number)
        {
            Context dataCenterContext = null;
            IDataCenterManagerService service = ServiceFactory.GetDataCenterManagerService("");
            try
            {
                // Looks up by number rather than by id; the number string is forwarded without
                // trimming or validation.
                dataCenterContext = service.GetDataCenterContextByNum(number);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
            return dataCenterContext;
        }

        /// <summary>
        /// 获取可登录移动端的数据库
        /// </summary>
        /// <returns></returns>
        public static List<DataCenter> GetMobileDataCenterList(string host = "")
        {
            List<DataCenter> dbList = null;
            IDataCenterManagerService service = ServiceFactory.GetDataCenterManagerService("");
            try
            {
                // host is optional and forwarded unchanged; the helper does no filtering, so any
                // host-based selection of mobile-login databases happens in the service.
                dbList = service.GetMobileDataCenterList(host);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
            return dbList;
        }

        /// <summary>
        /// 获取默认账套
        /// </summary>
        /// <returns></returns>
        public static List<DataCenter> GetDefaultDataCenterList(string host = "")
        {
            List<DataCenter> dbList = null;
            IDataCenterManagerService service = ServiceFactory.GetDataCenterManagerService("");
            try
            {
                // Same shape as GetMobileDataCenterList, with the same optional host, but asks for
                // the default data centers.
                dbList = service.GetDefaultDataCenterList(host);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
            return dbList;
        }

        /// <summary>
        /// 通过业务数据中心上下文获取只读数据库上下文
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static Context GetQueryDbContextByDataCenterContext(Context ctx)
        {
            Context queryDbCtx = null;
            IDataCenterManagerService service = ServiceFactory.GetDataCenterManagerService("");
            try
            {
                // The ctx passed in is the input to the mapping, not the context used to acquire
                // the service; the Context for the read-only database comes back.
                queryDbCtx = service.GetQueryDbContextByDataCenterContext(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
            return queryDbCtx;
        }

        /// <summary>
        /// 获取账套的产品版本
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static string GetDataCenterProductVersion(Context ctx)
        {
            string productVersion = null;
            IDataCenterManagerService service = ServiceFactory.GetDataCenterManagerService("");
            try
            {
                // Reports the product version recorded for the data center behind ctx;
                // GetProductVersion further down takes no context and reports the current product
                // instead.
                productVersion = service.GetDataCenterProductVersion(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
            return productVersion;
        }

        /// <summary>
        /// 获取账套的内部版本
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static string GetDataCenterVersion(Context ctx)
        {
            string version = null;
            IDataCenterManagerService service = ServiceFactory.GetDataCenterManagerService("");
            try
            {
                // Internal version of the data center; GetDataCenterVersionDesc below returns the
                // form meant for display.
                version = service.GetDataCenterVersion(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
            return version;
        }

        /// <summary>
        /// 获取账套的用于显示的内部版本
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static string GetDataCenterVersionDesc(Context ctx)
        {
            string versionDesc = null;
            IDataCenterManagerService service = ServiceFactory.GetDataCenterManagerService("");
            try
            {
                // Needs the same ctx as GetDataCenterVersion; per the summaries, only the form of
                // the returned string differs.
                versionDesc = service.GetDataCenterVersionDesc(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
            return versionDesc;
        }

        /// <summary>
        /// 获取数当前产品的产品版本
        /// </summary>
        /// <returns></returns>
        public static string GetProductVersion()
        {
            string productVersion = null;
            IDataCenterManagerService service = ServiceFactory.GetDataCenterManagerService("");
            try
            {
                // No context is needed: this and GetProductVersionDesc describe the product, not a
                // particular data center.
                productVersion = service.GetProductVersion();
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
            return productVersion;
        }

        /// <summary>
        /// 获取当前产品的用于显示的内部版本
        /// </summary>
        /// <returns></returns>
        public static string GetProductVersionDesc()
        {
            string versionDesc = null;
            IDataCenterManagerService service = ServiceFactory.GetDataCenterManagerService("");
            try
            {
                // Display form of the product's internal version, the counterpart of
                // GetDataCenterVersionDesc for a data center.
                versionDesc = service.GetProductVersionDesc();
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
            return versionDesc;
        }

        /// <summary>
        /// 获取账套的产品批准
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static DataCenterProductInfo GetDataCenterProductInfo(Context ctx)
        {
            DataCenterProductInfo productInfo = null;
            IDataCenterManagerService service = ServiceFactory.GetDataCenterManagerService("");
            try
            {
                // Returns a structured DataCenterProductInfo for ctx rather than a single version
                // string.
                productInfo = service.GetDataCenterProductInfo(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
            return productInfo;
        }

        /// <summary>
        /// 获取账套的语言包类型
        /// </summary>
        /// <returns></returns>
        public static AbstarctDataCenterInfo GetMultiLanguageDataCenterInfo()
        {
            AbstarctDataCenterInfo langType = null;
            IDataCenterManagerService service = ServiceFactory.GetDataCenterManagerService("");
            try
            {
                // Returns a single info object, while GetMultiLanguageDataCenter below returns the
                // related data as a DataTable; both take no arguments.
                langType = service.GetMultiLanguageDataCenterInfo();
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
            return langType;
        }

        /// <summary>
        /// 获取数据中心用于多语言替换的  只读数据库，默认账套
        /// </summary>
        /// <returns></returns>
        public static DataTable GetMultiLanguageDataCenter()
        {
            DataTable langType = null;
            IDataCenterManagerService service = ServiceFactory.GetDataCenterManagerService("");
            try
            {
                // The DataTable is passed back as the service returned it, with no conversion
                // here.
                langType = service.GetMultiLanguageDataCenter();
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
            return langType;
        }

        /// <summary>
        /// 获取管理数据中心信息
        /// </summary>
        /// <returns>返回管理数据中心信息</returns>
        public static AbstarctDataCenterInfo GetManagementDataCenterInfo()
        {
            AbstarctDataCenterInfo dataCenterInfo = null;
            IDataCenterManagerService service = ServiceFactory.GetDataCenterManagerService("");
            try
            {
                // Info counterpart of GetManagementDataCenterContext: this returns the settings
                // object, that one a database Context.
                dataCenterInfo = service.GetManagementDataCenterInfo();
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
            return dataCenterInfo;
        }

        /// <summary>
        /// 获取数据中心信息列表
        /// </summary>
        /// <returns>数据中心信息列表，中文输出</returns>
        public static List<Dictionary<string, string>> GetDataCenterList(List<string> filterDataCenterIds = null)
        {
            List<Dictionary<string, string>> dataCenterList = null;
            IDataCenterManagerService service = ServiceFactory.GetDataCenterManagerService("");
            try
            {
                // filterDataCenterIds defaults to null and is forwarded as null, leaving the
                // service to decide whether that means no filter; each list entry is a
                // string-to-string dictionary.
                dataCenterList = service.GetDataCenterList(filterDataCenterIds);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
            return dataCenterList;
        }

        /// <summary>
        /// 获取数据中心信息列表
        /// </summary>
        /// <param name="curDBCategory">当前DB类型</param>
        /// <returns>数据中心信息列表，中文输出</returns>
        public static List<DataCenter> GetDataCenterList(Context.DataBaseCategory curDBCategory, string siteId = null, string tenantId = null)
        {
            List<DataCenter> dataCenterList = null;
            IDataCenterManagerService service = ServiceFactory.GetDataCenterManagerService("");
            try
            {
                // Builds the query from category, site and tenant; HostName is not set here,
                // whereas GetDataCentersFromMC sets HostName and leaves SiteId unset. Properties
                // not named keep DCListParam's defaults.
                DCListParam listParam = new DCListParam
                {
                    Category = curDBCategory,
                    SiteId = siteId,
                    TenantId = tenantId
                };

                // Delegates to the parameter-based service query, so this overload and
                // GetDataCentersFromMC differ only in which DCListParam fields they fill.
                dataCenterList = service.GetDataCentersFromMCByParam(listParam);
            }
            finally
            {
                // The service is closed even if building listParam or the query throws, because
                // both happen inside try.
                ServiceFactory.CloseService(service);
            }
            return dataCenterList;
        }
        /// <summary>
        /// 获取数据中心列表
        /// </summary>
        /// <param name="curDBCategory">数据库类型</param>
        /// <param name="tenantId">租户id（null，空字符串或undefined，则自动从http头中获取TenantId字段，若获取不到，则查询出所有）</param>
        /// <param name="host">服务器地址（ip,域名，或者http://host）</param>
        /// <returns></returns>
        public static List<DataCenter> GetDataCentersFromMC(Context.DataBaseCategory curDBCategory, string tenantId = null, string host = "")
        {
            List<DataCenter> dbList = null;
            IDataCenterManagerService service = ServiceFactory.GetDataCenterManagerService("");
            try
            {
                // Same assembly as the overload above, but host fills HostName and SiteId stays
                // unset.
                DCListParam listParam = new DCListParam
                {
                    Category = curDBCategory,
                    HostName = host,
                    TenantId = tenantId
                };

                dbList = service.GetDataCentersFromMCByParam(listParam);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
            return dbList;
        }

        /// <summary>
        /// 获取数据中心列表
        /// </summary>
        /// <param name="param">查询参数</param>
        /// <returns></returns>
        public static List<DataCenter> GetDataCentersFromMCByParam(DCListParam param = null)
        {
            List<DataCenter> dbList = null;
            IDataCenterManagerService service = ServiceFactory.GetDataCenterManagerService("");
            try
            {
                // param defaults to null and is passed on as null; the helper builds no default
                // DCListParam.
                dbList = service.GetDataCentersFromMCByParam(param);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
            return dbList;
        }

        /// <summary>
        /// 获取本站点下的服务切面中心（物理）数据库数据
        /// </summary>
        /// <param name="param">查询参数</param>
        /// <returns></returns>
        public static List<AbstarctDataCenterInfo> GetBusinessDataCenterInfoList(DCListParam param = null)
        {
            List<AbstarctDataCenterInfo> abstractList = null;
            IDataCenterManagerService service = ServiceFactory.GetDataCenterManagerService("");
            try
            {
                // Takes the same DCListParam as GetDataCentersFromMCByParam but returns
                // AbstarctDataCenterInfo objects instead of DataCenter entries.
                abstractList = service.GetBusinessDataCenterInfoList(param);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
            return abstractList;
        }

        /// <summary>
        /// 根据queryDbId获取只读库信息
        /// </summary>
        /// <param name="queryDbId">读写库id</param>
        /// <returns></returns>
        public static AbstarctDataCenterInfo GetQueryDbInfoForBusinessDataCenter(string queryDbId)
        {
            AbstarctDataCenterInfo abstractList = null;
            IDataCenterManagerService service = ServiceFactory.GetDataCenterManagerService("");
            try
            {
                // queryDbId goes straight to the service; one info object comes back, not a list.
                abstractList = service.GetQueryDbInfoForBusinessDataCenter(queryDbId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
            return abstractList;
        }

        /// <summary>
        /// 获取数据中心信息列表(登录时使用)
        ///根据租户id获取其作用域（站点id和账套ids），然后根据LoginBy的不同获取不同的返回值
        /// </summary>
        /// <param name="curDBCategory">当前DB类型</param>
        /// <returns>数据中心信息列表，中文输出</returns>
        public static List<DataCenter> GetDataCenterListForLogin(Context.DataBaseCategory curDBCategory, ClientInfo clientInfo)
        {
            List<DataCenter> dataCenterList = null;
            IDataCenterManagerService service = ServiceFactory.GetDataCenterManagerService("");
            try
            {
                // Both category and clientInfo are forwarded untouched; the tenant scope lookup
                // and the branching on LoginBy described in the summary happen inside the service.
                dataCenterList = service.GetDataCenterListForLogin(curDBCategory, clientInfo);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
            return dataCenterList;
        }

        /// <summary>
        /// 是否是公有云多租户
        /// </summary>
        /// <returns></returns>
        public static bool IsDeployAsPublicCloud()
        {
            // The false initializer is not a fallback: if the service throws, the exception
            // propagates instead of this helper returning false.
            bool isPublicCloudDeploy = false;
            IDataCenterManagerService service = ServiceFactory.GetDataCenterManagerService("");
            try
            {
                isPublicCloudDeploy = service.IsDeployAsPublicCloud();
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
            return isPublicCloudDeploy;
        }

        //增加 以账套状态作为检验账套的可用方式
        public static DataCenterAvailabilityResult VaildateDataCenterAvailability(Context ctx, DataCenterAvailability availability)
        {
            // Declared without an initializer; the return after finally compiles because it is
            // reached only when the try block completed and assigned result, since an exception
            // skips it.
            DataCenterAvailabilityResult result;
            IDataCenterManagerService service = ServiceFactory.GetDataCenterManagerService("");
            try
            {
                // ctx is forwarded to the service and not used to acquire it.
                result = service.VaildateDataCenterAvailability(ctx, availability);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
            // result is returned as the service gave it; this helper does not inspect the
            // DataCenterAvailabilityResult.
            return result;
        }

        /// <summary>
        /// 刷新数据中心的每日必看
        /// </summary>
        /// <param name="mgCtx"></param>
        /// <param name="dataCenterId"></param>
        public static void RefreshedDataCenterById(Context mgCtx, string dataCenterId)
        {
            IDataCenterManagerService service = ServiceFactory.GetDataCenterManagerService("");
            try
            {
                // Returns nothing, so a failure reaches the caller only as an exception, thrown
                // after the finally block has closed the service.
                service.RefreshedDataCenterById(mgCtx, dataCenterId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
    }
}
