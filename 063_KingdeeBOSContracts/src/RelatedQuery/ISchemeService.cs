/*
 * Declares the contract for managing related query schemes per user and form. It lists a user's
 * schemes for a form, fetches the default scheme object, and saves edits made in the front end.
 * Results come back in ResultInfo wrappers, and every method declares ServiceFault as its fault
 * contract.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Core.Objects.RelatedQuery;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Rpc;

namespace Kingdee.BOS.Contracts.RelatedQuery
{
    /// <summary>
    /// The default scheme comes back as a DynamicObject rather than an RqScheme. That is the same
    /// type ISchemeDetailService expects for its schemeDataObj argument.
    /// </summary>
    public interface ISchemeService
    {
        /// <summary>
        /// 根据用户编码和单据类别的FormId获得查询方案基本元数据集合
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="userId">用户ID</param>
        /// <param name="formId">单据Form标识编码</param>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        ResultInfo<List<RqScheme>> GetSchemeList(Context ctx, Int64 userId, String formId);

        /// <summary>
        /// 获取默认的方案对象信息，先通过缓存获取，如果缓存没有结果，直接从数据库中取对应的对象实体
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="userId"></param>
        /// <param name="formId"></param>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        ResultInfo<DynamicObject> GetDefaultSchemeObjFromCache(Context ctx, Int64 userId, String formId);

        /// <summary>
        /// 保存前端修改过的查询方案信息
        /// </summary>
        /// <param name="rqUpdateInfo">关联查询方案界面改变信息:方案ID为空表示新增方案 </param>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        ResultInfo SaveSchemeInfo(Context ctx, RqUpdateInfo rqUpdateInfo);
    }
}
