/*
 * Thin static wrappers forward saved-scheme and filter calls to remote services, with no logic of
 * their own. Each method takes a service from ServiceFactory using the context, makes one call
 * with the same context, closes the service, and returns the result. Scheme list, load, save,
 * update, delete, filter metadata, auto-filter flag and sequence calls go to the scheme data
 * service. Publishing and the show-count limit use ICommonFilterService instead. No state is
 * shared, so calls can be made in any order, and each one opens its own service.
 */
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using System.Collections.Generic;

namespace Kingdee.BOS.ServiceHelper
{
    public static class CommonFilterServiceHelper
    {
        /// <summary>
        /// The list for the form ID is passed back exactly as the service returns it; nothing is
        /// filtered or sorted here.
        /// </summary>
        public static List<SchemeEntity> GetSchemeList(Context ctx, string formID)
        {
            var service = ServiceFactory.GetSchemeDataService(ctx);
            var result = service.GetSchemeList(ctx, formID);
            ServiceFactory.CloseService(service);
            return result;
        }

        public static SchemeEntity GetSchemeData(Context ctx, string schemeID)
        {
            var service = ServiceFactory.GetSchemeDataService(ctx);
            var result = service.GetSchemeData(ctx, schemeID);
            ServiceFactory.CloseService(service);
            return result;
        }

        public static string SaveScheme(Context ctx, SchemeEntity scheme)
        {
            var service = ServiceFactory.GetSchemeDataService(ctx);
            var result = service.SaveScheme(ctx, scheme);
            ServiceFactory.CloseService(service);
            return result;
        }

        public static string UpdateScheme(Context ctx, SchemeEntity scheme)
        {
            var service = ServiceFactory.GetSchemeDataService(ctx);
            var result = service.UpdateScheme(ctx, scheme);
            ServiceFactory.CloseService(service);
            return result;
        }

        /// <summary>
        /// The boolean comes straight from the service's DeleteScheme call and is not checked here.
        /// </summary>
        public static bool DeleteScheme(Context ctx, string schemeID)
        {
            var service = ServiceFactory.GetSchemeDataService(ctx);
            var result = service.DeleteScheme(ctx, schemeID);
            ServiceFactory.CloseService(service);
            return result;
        }

        public static FilterMetaData GetFilterMetaData(Context ctx, string filter)
        {
            var service = ServiceFactory.GetSchemeDataService(ctx);
            var result = service.GetFilterMetaData(ctx, filter);
            ServiceFactory.CloseService(service);
            return result;
        }

        /// <summary>
        /// 单据打开自动列表查询的开关
        /// </summary>
        /// <param name="context"></param>
        /// <param name="formID"></param>
        /// <param name="schemeId"></param>
        /// <param name="bAutoFilterIn"></param>
        public static void UpdateSchemeAutoFilterIn(Context context, string formID, string schemeId, bool bAutoFilterIn)
        {
            var service = ServiceFactory.GetSchemeDataService(context);
            service.UpdateSchemeAutoFilterIn(context, formID, schemeId, bAutoFilterIn);
            ServiceFactory.CloseService(service);
        }

        public static void UpdateFilterSchemeSeq(Context ctx, string strFormId, string strSchemeId)
        {
            var service = ServiceFactory.GetSchemeDataService(ctx);
            // The close sits in finally, so the service is released even when the update throws;
            // the exception still reaches the caller.
            try
            {
                service.UpdateFilterSchemeSeq(ctx, strFormId, strSchemeId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 发布方案
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="schemeEntity"></param>
        /// <param name="IsH5DataCard">是否发布到H5数据卡片</param>
        public static void PublishScheme(Context ctx, SchemeEntity schemeEntity, bool IsH5DataCard)
        {
            // The service comes from the generic GetService lookup for ICommonFilterService, not
            // from the scheme data service that the earlier methods use.
            var service = ServiceFactory.GetService<ICommonFilterService>(ctx);
            try
            {
                service.PublishScheme(ctx, schemeEntity, IsH5DataCard);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// Only the service lookup uses ctx; GetMaxSchemeShowCount itself is called with no
        /// arguments.
        /// </summary>
        public static int GetMaxSchemeShowCount(Context ctx)
        {
            int iCount = 0;
            var service = ServiceFactory.GetService<ICommonFilterService>(ctx);
            try
            {
                iCount = service.GetMaxSchemeShowCount();
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
            return iCount;
        }
    }
}
