/*
 * Static facade for base-data lookups: resolving primary keys by master id or by number, caching
 * keys, and querying where base data is referenced. Every method obtains an IBaseDataService for
 * the context, forwards its arguments unchanged and returns the service's result. It then closes
 * the service in a finally block, even when the call throws. The class keeps no state, so
 * GetBaseDataPkId and CacheBaseDataPkId meet only through the service. Omitted optional arguments
 * are forwarded as their defaults: null for exceptItems and -1 for resultCount.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.Base.Object;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.PreInsertData.DataType;

namespace Kingdee.BOS.ServiceHelper
{
    /// <summary>
    /// 基础资料服务类
    /// </summary>
    public class BaseDataServiceHelper
    {
        #region 基础资料数据缓存交互服务

        /// <summary>
        /// 获取业务对象主键
        /// </summary>
        /// <param name="formId">基础资料表单类型标识</param>
        /// <param name="masterId">业务主键ID</param>
        /// <param name="userOrgId">使用组织ID</param>
        /// <returns>返回业务对象主键</returns>
        public static object GetBaseDataPkId(Context ctx, BusinessInfo businessInfo, string formId, object masterId, long userOrgId)
        {
            var Service = ServiceFactory.GetService<IBaseDataService>(ctx);
            try
            {
                // businessInfo is forwarded alongside formId; this helper does not check that both
                // describe the same form. The key is returned as object, so callers cast it to the
                // key type they expect.
                return Service.GetBaseDataPkId(ctx, businessInfo, formId, masterId, userOrgId);
            }
            finally
            {
                // Closing in finally releases the service whether the lookup returned or threw.
                ServiceFactory.CloseService(Service);
            }
        }

        /// <summary>
        /// 缓存基础资料主键ID
        /// </summary>
        /// <param name="formId">基础资料表单类型标识</param>
        /// <param name="masterId">业务主键ID</param>
        /// <param name="userOrgId">使用组织ID</param>
        /// <param name="pkId">业务对象主键</param>
        public static void CacheBaseDataPkId(Context ctx, string formId, object masterId, long userOrgId,
            object pkId)
        {
            var Service = ServiceFactory.GetService<IBaseDataService>(ctx);
            try
            {
                // Takes the same formId, masterId and userOrgId arguments as GetBaseDataPkId, plus
                // the pkId to store; the storage itself is handled by the service call.
                Service.CacheBaseDataPkId(ctx, formId, masterId, userOrgId, pkId);
            }
            finally
            {
                ServiceFactory.CloseService(Service);
            }
        }

        /// <summary> 
        /// 根据编码和使用组织ID获取主键值（优先自己的，其次共享的数据）
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="formId">表单ID</param>
        /// <param name="number">编码，如物料编码、物料分类编码</param>
        /// <param name="userOrgId">使用组织ID</param>
        /// <returns>主键值</returns>
        public static object GetBaseDataPkIdByNumber(Context ctx, string formId, string number, long userOrgId)
        {
            var service = ServiceFactory.GetService<IBaseDataService>(ctx);
            try
            {
                // This overload has no sharing-relation id and calls the matching three-argument
                // service overload directly. It does not route through the five-argument helper
                // below.
                return service.GetBaseDataPkIdByNumber(ctx, formId, number, userOrgId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary> 
        /// 根据编码和使用组织ID获取主键值（优先自己的，其次共享的数据）
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="formId">表单ID</param>
        /// <param name="number">编码，如物料编码、物料分类编码</param>
        /// <param name="userOrgId">使用组织ID</param>
        /// <param name="assistantPid">组织单元之间的“共享”关系信息ID</param>
        /// <returns>主键值</returns>
        public static object GetBaseDataPkIdByNumber(Context ctx, string formId, string number, long userOrgId, string assistantPid)
        {
            var service = ServiceFactory.GetService<IBaseDataService>(ctx);
            try
            {
                // assistantPid is forwarded as is; null or empty values are not checked here.
                return service.GetBaseDataPkIdByNumber(ctx, formId, number, userOrgId, assistantPid);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 查找基础资料对象被引用的数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="baseDataFromId">基础资料表单类型标识</param>
        /// <param name="ids">实体标识数组</param>
        /// <param name="pkType">主键类型</param>
        /// <param name="exceptItems">被引用的例外项</param>
        /// <returns>返回基础资料引用结果集合</returns>
        public static BaseDataRefResult[] GetBaseDataRefInfo(Context ctx, string baseDataFromId, object[] ids, 
            Type pkType, List<ObjectTypeRef> exceptItems = null)
        {
            var service = ServiceFactory.GetService<IBaseDataService>(ctx);
            try
            {
                // Returns an array, unlike the list-returning reference queries below. The ids are
                // passed together with pkType, the type of their key values, and when exceptItems
                // is omitted, null is sent.
                return service.GetBaseDataRefInfo(ctx, baseDataFromId, ids, pkType, exceptItems);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 查找基础资料对象被引用的数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="baseDataFromId">基础资料表单类型标识</param>
        /// <param name="ids">实体标识数组</param>
        /// <param name="pkType">主键类型</param>
        /// <param name="exceptItems">被引用的例外项</param>
        /// <param name="resultCount">结果集数量，-1:不限制；0以上：最大数量</param>
        /// <returns>返回基础资料引用结果集合</returns>
        public static List<BaseDataRefResult> CheckBaseDataRefInfo(Context ctx, string baseDataFromId,
            object[] ids, Type pkType, List<ObjectTypeRef> exceptItems = null, int resultCount = -1)
        {
            var service = ServiceFactory.GetService<IBaseDataService>(ctx);
            try
            {
                // resultCount is not range-checked here. A call with resultCount = 10 forwards 10,
                // and a value such as -5 reaches the service unchanged.
                return service.CheckBaseDataRefInfo(ctx, baseDataFromId, ids, pkType, exceptItems, resultCount);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 根据传入参数查询被引用的数据集合
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="baseDataFromId">基础资料表单类型标识</param>
        /// <param name="ids">实体标识数组</param>
        /// <param name="pkType">主键类型</param>
        /// <param name="exceptItems">被引用的例外项</param>
        /// <param name="resultCount">结果集数量，-1:不限制；0以上：最大数量</param>
        /// <returns>返回被引用数据集合</returns>
        public static List<BaseDataRefResult> GetBaseDataRefList(Context ctx, string baseDataFromId, 
            object[] ids, Type pkType, List<ObjectTypeRef> exceptItems = null, int resultCount = -1)
        {
            var Service = ServiceFactory.GetService<IBaseDataService>(ctx);
            try
            {
                // Shares its parameter list with CheckBaseDataRefInfo but forwards to the
                // service's GetBaseDataRefList instead.
                return Service.GetBaseDataRefList(ctx, baseDataFromId, ids, pkType, exceptItems, resultCount);
            }
            finally
            {
                ServiceFactory.CloseService(Service);
            }
        }

        /// <summary>
        /// 根据传入参数查询被引用的数据集合
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="baseDataFromId">基础资料表单类型标识</param>
        /// <param name="ids">实体标识数组</param>
        /// <param name="pkType">主键类型</param>
        /// <param name="mode">模式 1：有引用时即返回 2：有引用时且结果数等于指定结果集数量</param>
        /// <param name="refList">被引用的例外项</param>
        /// <param name="resultCount">结果集数量，-1:不限制；0以上：最大数量</param>
        /// <returns>返回被引用数据集合</returns>
        public static List<BaseDataRefResult> GetBaseDataRefList(Context ctx, string baseDataFromId,
            object[] ids, Type pkType, int mode, List<ObjectTypeRef> refList, int resultCount)
        {
            var Service = ServiceFactory.GetService<IBaseDataService>(ctx);
            try
            {
                // This overload adds mode, and refList and resultCount have no defaults. mode is
                // not validated here, so a value other than 1 or 2 is passed on unchanged.
                return Service.GetBaseDataRefList(ctx, baseDataFromId, ids, pkType, mode, refList, resultCount);
            }
            finally
            {
                ServiceFactory.CloseService(Service);
            }
        }

        /// <summary>
        /// 获取基础资料引用项
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="baseDataFromId">基础资料表单类型标识</param>
        /// <param name="exceptItems">被引用的例外项</param>
        /// <returns>返回获取基础资料引用项集合</returns>
        public static List<BaseDataRefItem> GetBaseDataRefItem(Context ctx, string baseDataFromId, 
            List<ObjectTypeRef> exceptItems = null)
        {
            var Service = ServiceFactory.GetService<IBaseDataService>(ctx);
            try
            {
                // Calls the service overload without the inheritance flag. If exceptItems was
                // omitted, null is forwarded.
                return Service.GetBaseDataRefItem(ctx, baseDataFromId, exceptItems);
            }
            finally
            {
                ServiceFactory.CloseService(Service);
            }
        }

        /// <summary>
        /// 获取基础资料引用项
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="baseDataFromId">基础资料表单类型标识</param>
        /// <param name="exceptItems">被引用的例外项</param>
        /// <param name="isInherit"></param>
        /// <returns>返回获取基础资料引用项集合</returns>
        public static List<BaseDataRefItem> GetBaseDataRefItem(Context ctx, string baseDataFromId, List<ObjectTypeRef> exceptItems, bool isInherit)
        {
            var Service = ServiceFactory.GetService<IBaseDataService>(ctx);
            try
            {
                // isInherit has no default in this overload, so callers must state it, and it is
                // forwarded to the matching service overload.
                return Service.GetBaseDataRefItem(ctx, baseDataFromId, exceptItems, isInherit);
            }
            finally
            {
                ServiceFactory.CloseService(Service);
            }
        }

        /// <summary>
        /// 查找基础资料对象被引用的数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="baseDataFromId">基础资料表单类型标识</param>
        /// <param name="item"></param>
        /// <param name="ids">实体标识数组</param>
        /// <param name="pkType">主键类型</param>
        /// <param name="resultCount">结果集数量，-1:不限制；0以上：最大数量</param>
        /// <returns>返回基础资料引用结果集合</returns>
        public static List<BaseDataRefResult> GetBaseDataRefResultList(Context ctx, string baseDataFromId,
            BaseDataRefItem item, object[] ids, Type pkType, int resultCount)
        {
            var Service = ServiceFactory.GetService<IBaseDataService>(ctx);
            try
            {
                // item is a single BaseDataRefItem, the element type GetBaseDataRefItem returns in
                // a list, so callers can query references one item at a time with a result cap.
                return Service.GetBaseDataRefResultList(ctx, baseDataFromId, item, ids, pkType, resultCount);
            }
            finally
            {
                ServiceFactory.CloseService(Service);
            }
        }

        /// <summary>
        /// 获取基础资料引用项
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="baseDataFromId">基础资料表单类型标识</param>
        /// <param name="item"></param>
        /// <param name="ids">实体标识数组</param>
        /// <param name="resultCount">结果集数量，-1:不限制；0以上：最大数量</param>
        /// <returns>返回获取基础资料引用项集合</returns>
        public static  List<BaseDataRefResult> GetDataRefList(Context ctx, string baseDataFromId, BaseDataRefItem item,
            object[] ids, int resultCount)
        {
            var Service = ServiceFactory.GetService<IBaseDataService>(ctx);
            try
            {
                // Takes the same inputs as GetBaseDataRefResultList except pkType, which is not
                // sent to the service at all.
                return Service.GetDataRefList(ctx, baseDataFromId, item, ids, resultCount);
            }
            finally
            {
                ServiceFactory.CloseService(Service);
            }
        }

        /// <summary>
        /// 根据基础资料表单类型标识获取基础资料类型名称
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formId">基础资料表单类型标识</param>
        /// <returns>基础资料类型名称</returns>
        public static string GetBaseDataTypeName(Context ctx, string formId)
        {
            var Service = ServiceFactory.GetService<IBaseDataService>(ctx);
            try
            {
                // The name string is returned as the service produced it; no fallback is added in
                // this helper when it is null or empty.
                return Service.GetBaseDataTypeName(ctx, formId);
            }
            finally
            {
                ServiceFactory.CloseService(Service);
            }
        }

        /// <summary>
        /// 根据表单标识获取基础资料分配类型
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formId">基础资料表单类型标识</param>
        /// <returns>基础资料分配类型</returns>
        public static string GetBaseDataPolicyType(Context ctx, string formId)
        {
            var Service = ServiceFactory.GetService<IBaseDataService>(ctx);
            try
            {
                // The allocation type comes back as a plain string and is not parsed here, so
                // callers compare the value themselves.
                return Service.GetBaseDataPolicyType(ctx, formId);
            }
            finally
            {
                ServiceFactory.CloseService(Service);
            }
        }
        #endregion
    }
}
