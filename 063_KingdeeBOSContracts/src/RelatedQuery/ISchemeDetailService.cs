/*
 * Declares a contract that resolves a related query scheme's detail from a scheme data object and
 * a comma-separated entity id string, and returns it in a ResultInfo.
 */
using System;
using System.ServiceModel;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Core.Objects.RelatedQuery;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Rpc;

namespace Kingdee.BOS.Contracts.RelatedQuery
{
    /// <summary>
    /// The returned RelatedQueryDetail is the type that ISchemeRuntimeService.GetQueryResult takes
    /// as its configuration.
    /// </summary>
    public interface ISchemeDetailService
    {
        /// <summary>
        /// 根据关联查询方案和单据转换实体信息获取关联查询方案详情信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="schemeDataObj">存储当前查询方案信息</param>
        /// <param name="entityId">形式为：A,B；多个实体之间以逗号分隔,("As":【此参数对应于存储当前查询方案的实体编码】,Bs:【此参数对应于要查询的实体】)</param>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        ResultInfo<RelatedQueryDetail> GetRelatedQueryDetailFromCache(Context ctx, DynamicObject schemeDataObj, String entityId);
    }
}
