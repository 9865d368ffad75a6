/*
 * Runs queries described by QueryBuilderParemeter or QuickLookupParemeter through an IQueryService
 * resolved from ServiceFactory on each call, and records recent search selections. Depending on
 * the method, the result is a query object, a DynamicObjectCollection, a field-mapped collection
 * or a DataTable. Each method forwards its arguments, including an optional SqlParam list that
 * defaults to null. Each also closes the service in finally before the result reaches the caller.
 */
using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.SqlBuilder;
using System.Data;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.ServiceHelper
{
    /// <summary>
    /// <para>功能描述: 查询服务ServiceHelper</para>
    /// </summary>
    public class QueryServiceHelper
    {

        /// <summary>
        /// 根据查询条件生成QueryBuilder对象，供自定义SQL查询，禁止外部调用!!
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="para"></param>
        /// <returns></returns>
        public static QueryObject GetQueryObject(Context ctx, QueryBuilderParemeter para)
        {
            // This method returns the service result directly and closes the service in a
            // finally block.
            IQueryService service = ServiceFactory.GetService<IQueryService>(ctx);
            try
            {
                // The QueryObject is built from para alone; unlike the data-fetching methods
                // below, this call takes no SqlParam list.
                return service.GetQueryObject(ctx, para);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }


        /// <summary>
        /// 分页获取动态对象集合
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="para">查询参数类</param>
        /// <param name="paramList"></param>
        /// <returns></returns>
        public static DynamicObjectCollection GetDynamicObjectCollection(Context ctx, QueryBuilderParemeter para, List<SqlParam> paramList = null)
        {
            IQueryService service = ServiceFactory.GetService<IQueryService>(ctx);
            try
            {
                // paramList is forwarded even when it is null, its default, so a query without
                // parameters can omit the list entirely.
                return service.GetDynamicObjectCollection(ctx, para, paramList);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 仅使用于指定查询字段，可以完成将查询的数据逐字段映射到对象属性。
        /// 若不明确指明查询字段，或者查询字段中的列名有重复，则抛异常
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="para"></param>
        /// <param name="paramList"></param>
        /// <returns></returns>
        public static DynamicObjectCollection GetMemberwiseDynamicObject(Context ctx, QueryBuilderParemeter para, List<SqlParam> paramList = null)
        {
            IQueryService service = ServiceFactory.GetService<IQueryService>(ctx);
            try
            {
                // The field-by-field mapping and its duplicate column check happen in the service;
                // this wrapper adds no validation before the call.
                return service.GetMemberwiseDynamicObject(ctx, para, paramList);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 返回简单DataTable，适用于单据分录查询、其它列表查询、分组统计(有依据的数据处理)
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="para"></param>
        /// <param name="paramList"></param>
        /// <returns></returns>
        public static System.Data.DataTable GetDataTable(Context ctx, QueryBuilderParemeter para, List<SqlParam> paramList = null)
        {
            IQueryService service = ServiceFactory.GetService<IQueryService>(ctx);
            try
            {
                // Takes the same arguments as GetDynamicObjectCollection, but the rows come back
                // as a System.Data.DataTable.
                return service.GetDataTable(ctx, para, paramList);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取基础资料的列表查询数据
        /// </summary>
        /// <param name="para"></param>
        /// <returns></returns>
        public static DynamicObjectCollection GetQuickLookupList(Context ctx, QuickLookupParemeter para, List<SqlParam> paramList = null)
        {
            // This method takes a QuickLookupParemeter rather than a QueryBuilderParemeter, so it
            // cannot share a parameter object with the methods above.
            IQueryService service = ServiceFactory.GetService<IQueryService>(ctx);

            try
            {
                return service.GetQuickLookupList(ctx, para, paramList);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }


        /// <summary>
        /// <para>功能描述: 增加最近查询的选中记录</para>
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="data">查询数据集</param>
        public static bool AddRecentSearchSelectData(Context ctx, RecentSearchData data)
        {
            IQueryService service = ServiceFactory.GetService<IQueryService>(ctx);
            try
            {
                // The service's bool is passed through; a false result is not turned into an
                // exception here.
                return service.AddRecentSearchSelectData(ctx, data);
            }
            finally
            {
                // Closing in finally also covers the path where AddRecentSearchSelectData throws,
                // so the service is released before the exception reaches the caller.
                ServiceFactory.CloseService(service);
            }
        }
        
    }
}
