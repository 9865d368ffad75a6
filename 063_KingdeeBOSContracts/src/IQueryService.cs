using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using System.Collections.Generic;
using System.Data;

namespace Kingdee.BOS.Contracts
{
    /// <summary>
    /// 查询服务接口
    /// </summary>
    public interface IQueryService
    {
        /// <summary>
        /// Builds the query object for the query scheme without executing it.
        /// </summary>
        QueryObject GetQueryObject(Context ctx, QueryBuilderParemeter para);
        /// <summary>
        /// Returns quick lookup rows. The SQL parameters are optional and may be null.
        /// </summary>
        DynamicObjectCollection GetQuickLookupList(Context ctx, QuickLookupParemeter para, List<SqlParam> paramList = null);
        /// <summary>
        /// 按查询方案中设置的显示字段及排序字段返回无附加属性的动态对象集合
        /// </summary>
        /// <param name="ctx">Context</param>
        /// <param name="para">查询方案</param>
        /// <param name="paramList">sql参数</param>
        /// <returns>动态对象集</returns>
        DynamicObjectCollection GetDynamicObjectCollection(Context ctx, QueryBuilderParemeter para, List<SqlParam> paramList = null);

        /// <summary>
        /// 按查询方案中设置的显示字段及排序字段返回无附加属性的动态对象集合
        /// </summary>
        /// <param name="ctx">Context</param>
        /// <param name="para">查询方案</param>
        /// <param name="paramList">sql参数</param>
        /// <param name="querySql">查询语句</param>
        /// <returns>动态对象集</returns>
        DynamicObjectCollection GetDynamicObjectCollectionAndQuerySql(Context ctx, QueryBuilderParemeter para, List<SqlParam> paramList, out string querySql);

        /// <summary>
        /// 通过查询方案返回查询结果
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="para"></param>
        /// <returns></returns>
        DynamicObjectCollection GetMemberwiseDynamicObject(Context ctx, QueryBuilderParemeter para, List<SqlParam> paramList = null);

        /// <summary>
        /// 按查询方案中设置的显示字段及排序字段返回 DataTable
        /// </summary>
        /// <param name="ctx">Context</param>
        /// <param name="para">查询方案</param>
        /// <param name="paramList">sql参数</param>
        /// <returns>DataTable</returns>
        DataTable GetDataTable(Context ctx, QueryBuilderParemeter para, List<SqlParam> paramList = null);

        /// <summary>
        /// 按查询方案中设置的显示字段及排序字段返回 DataTable
        /// </summary>
        /// <param name="ctx">Context</param>
        /// <param name="para">查询方案</param>
        /// <param name="paramList">sql参数</param>
        /// <param name="isSupportPaging">是否支持分页拿数 拿全量数据时设为false</param>
        /// <returns>DataTable</returns>
        DataTable GetDataTable(Context ctx, QueryBuilderParemeter para, bool isSupportPaging, List<SqlParam> paramList = null);

        /// <summary>
        /// 关联查询快速查询结果持久化
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        bool AddRecentSearchSelectData(Context ctx, RecentSearchData data);
    }
}
