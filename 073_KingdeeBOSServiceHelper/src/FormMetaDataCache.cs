/*
 * Reads form-related metadata, going through the shared cache for the filter metadata, the
 * operation types and the business service types, and delegating straight to other service helpers
 * for the rest. The cached methods follow a read-then-fill pattern: look up an entry under the
 * context's area cache key, the region "FormMetaDataCache" and a fixed item name, and on a miss
 * load the data and store it. Entries are shared by all callers in the same area, and nothing in
 * this class evicts them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ElementMetadata;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ProductModel.KDElement;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.ServiceHelper
{
    /// <summary>
    /// 元数据缓存类
    /// </summary>
    public class FormMetaDataCache
    {




        /// <summary>
        /// 获取通用过滤方案
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static FilterMetaData GetCachedFilterMetaData(Context ctx)
        {
            // The lookup key is the context's area key plus a fixed region and item name, so one
            // cached copy serves every caller in the same area.
            Object obj = CacheUtil.GetCache(ctx.GetAreaCacheKey(), "FormMetaDataCache", "GetCachedFilterMetaData");
            FilterMetaData result = obj as FilterMetaData;
            // A miss, or a cached value of another type, triggers a reload; if the load itself
            // yields null, the next call finds nothing usable and loads again.
            if (result == null)
            {
                result = CommonFilterServiceHelper.GetFilterMetaData(ctx, "");
                CacheUtil.SetCache(ctx.GetAreaCacheKey(), "FormMetaDataCache", "GetCachedFilterMetaData", result);
            }
            return result;
        }

        /// <summary>
        /// 获取单据元数据, XPath时，使用此方法可提高一定的性能
        /// </summary> 
        /// <returns></returns>
        public static FormMetadata GetCachedFormMetaData(Context ctx, string formId)
        {
            return GetCachedFormMetaData(ctx, formId, string.Empty);
        }

        private static string GetFormCacheKey(Context ctx, string formId)
        {
            // Joins the area key and form id with an underscore, e.g. area key A and form BD_X
            // give A_BD_X.
            return string.Format("{0}_{1}", ctx.GetAreaCacheKey(), formId);
        }

        /// <summary>
        /// 获取表单元数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formId">单据标识号</param>
        /// <param name="layoutViewId">布局视图标识号</param>
        /// <returns></returns>
        public static FormMetadata GetCachedFormMetaData(Context ctx, string formId, string layoutViewId)
        {
            // Unlike the other cached methods here, this one does not consult CacheUtil itself; it
            // delegates every call to MetaDataServiceHelper.
            return MetaDataServiceHelper.GetFormMetaData(ctx, formId, layoutViewId);
        }

        /// <summary>
        /// 获取操作类型
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static List<FormOperationType> GetCachedFormOperationType(Context ctx)
        {
            Object obj = CacheUtil.GetCache(ctx.GetAreaCacheKey(), "FormMetaDataCache", "AllFormOperationType");
            DynamicObject[] result = obj as DynamicObject[];
            if (result == null)
            {
                result = BusinessDataServiceHelper.Load(ctx, "BOS_FormOperationType");
                CacheUtil.SetCache(ctx.GetAreaCacheKey(), "FormMetaDataCache", "AllFormOperationType", result);
            }
            // The cache holds the raw DynamicObject array; each call casts every element and
            // builds a new list, so changing the returned list leaves the cached array as it was.
            return result.Select(p => (FormOperationType)p).ToList();
        }

        /// <summary>
        /// 获取表单服务类型
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static List<FormBusinessServiceType> GetCachedFormBusinessServices(Context ctx)
        {
            Object obj = CacheUtil.GetCache(ctx.GetAreaCacheKey(), "FormMetaDataCache", "AllFormBusinessServices");
            List<FormBusinessServiceType> result = obj as List<FormBusinessServiceType>;
            if (result == null)
            {
                result = new List<FormBusinessServiceType>();
                var list = BusinessDataServiceHelper.Load(ctx, "BOS_FormBusinessServiceType");
                foreach (var item in list)
                {
                    // Each loaded DynamicObject is converted to FormBusinessServiceType as it is
                    // added, so the entry stored in the cache is already the typed list.
                    result.Add(item);
                }

                CacheUtil.SetCache(ctx.GetAreaCacheKey(), "FormMetaDataCache", "AllFormBusinessServices", result);
            }
            // The list returned is the same object read from or stored in the cache, not a copy
            // made here.
            return result;
        }

        /// <summary>
        /// 获取表单数据的记录数量
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formId"></param>
        /// <returns></returns>
        public static long GetFormRecordsCount(Context ctx,string formId)
        {
            return BusinessDataServiceHelper.GetFormRecordsCount(ctx, formId);
        }

        /// <summary>
        /// 获取表单的标识号
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static string GetFromIdById(string id)
        {
            return Kingdee.BOS.ProductModel.KDElement.LinkedFormId.GetFromIdById(id);
        }

        public static FormInfo GetFormInfoByFormId(Context ctx, string formId)
        {
            return Kingdee.BOS.ServiceHelper.MetaDataServiceHelper.GetFormInfoByFormId(ctx, formId);
        }

    }
}
