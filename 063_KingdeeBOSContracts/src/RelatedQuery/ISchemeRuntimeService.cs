/*
 * Declares a contract that runs a related query from its RelatedQueryDetail configuration and a
 * QueryArg, and returns a QueryResult in a ResultInfo.
 */
using System.ServiceModel;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Core.Objects.RelatedQuery;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Rpc;

namespace Kingdee.BOS.Contracts.RelatedQuery
{
    /// <summary>
    /// A RelatedQueryDetail for this call can be obtained from
    /// ISchemeDetailService.GetRelatedQueryDetailFromCache.
    /// </summary>
    public interface ISchemeRuntimeService
    {
        /// <summary>
        /// 获得关联查询的运行时信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="queryDetail">关联查询的配置信息</param>
        /// <param name="queryArg">查询参数</param>
        /// <returns>存储执行关联查询的结果信息</returns>
        ResultInfo<QueryResult> GetQueryResult(Context ctx,RelatedQueryDetail queryDetail, QueryArg queryArg);
    }
}
