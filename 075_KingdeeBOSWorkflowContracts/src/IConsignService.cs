/*
 * Declares consignment operations over WCF. They revoke consignments for a list of entrust-rule
 * strings and a user, find the long consignor id behind a consignee on an assignment, and set a
 * forbid flag on a set of template ids. Each declares ServiceFault as its fault type.
 */
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Rpc;
using Kingdee.BOS.Util;
using System.Collections.Generic;
using System.ServiceModel;

namespace Kingdee.BOS.Workflow.Contracts
{
    /// <summary>
    /// RevokeConsignByEntrustRule returns an int. SetForbidConsignByTemplate carries a single
    /// forbid value for the whole templateIds list, so one call forbids or allows every listed
    /// template together.
    /// </summary>
    public interface IConsignService
    {
        /// <summary>
        /// 根据委托规则撤销代理
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="entrustRules"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        int RevokeConsignByEntrustRule(Context ctx, List<string> entrustRules, long userId);

        /// <summary>
        /// 根据节点实例ID获取代理的委托人
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="assignId">节点ID</param>
        /// <param name="consignee">代理人</param>
        /// <returns>委托人ID</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        long GetConsignorByAssign(Context ctx, string assignId, long consignee);

        /// <summary>
        /// 设置禁止代理流程模板
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void SetForbidConsignByTemplate(Context ctx, List<long> templateIds, long userId, bool forbid);
    }
}
