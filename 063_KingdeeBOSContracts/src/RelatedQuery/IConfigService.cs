/*
 * Declares the settings contract for related query. It returns two per-context counts that shape
 * the scheme layout, and it loads, saves and resets a user's layout parameters held in an
 * RqUserParameter.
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
    /// LoadUserParam and SaveUserParam take an explicit user id, while ResetUserParam takes only
    /// the context. ResetUserParam is also the only method here without OperationContract and
    /// FaultContract attributes.
    /// </summary>
    public interface IConfigService
    {
        /// <summary>
        /// 返回的查询方案中一行显示的个数
        /// </summary>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        Int32 GetListFirstInRowCount(Context ctx);

        /// <summary>
        /// 返回的查询方案中所允许的查询实体数量,默认5个
        /// </summary>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        Int32 GetSchemeEntityCount(Context ctx);

        /// <summary>
        /// 返回用户查询方案的参数信息
        /// </summary>
        /// <param name="userId"></param>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        RqUserParameter LoadUserParam(Context ctx, Int64 userId);

        /// <summary>
        /// 保存当前查询方案界面的行列信息到缓存
        /// </summary>
        /// <param name="userId">用户id</param>
        /// <param name="userParam">用户查询配置方案参数信息：包括列宽、列数、方案面板显示状态</param>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        ResultInfo SaveUserParam(Context ctx, Int64 userId, RqUserParameter userParam);

        /// <summary>
        /// 重置用户查询方案的参数信息
        /// </summary>
        ResultInfo ResetUserParam(Context ctx);
    }
}
