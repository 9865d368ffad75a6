/*
 * Resolves workflow members over WCF: a single user member by string id, lists of user and role
 * members for lists of ids, and an update of member names on a set of IMember items. Ids here are
 * strings, not longs.
 */
using Kingdee.BOS;
using Kingdee.BOS.Rpc;
using Kingdee.BOS.Workflow.Models.Members;
using Kingdee.BOS.WorkflowMember;
using System.Collections.Generic;
using System.ServiceModel;

namespace Kingdee.BOS.Workflow.Contracts
{
    [RpcServiceError]
    [ServiceContract]
    public interface IMemberService
    {
        /// <summary>
        /// 获取身份成员
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        UserMember GetUserMember(Context ctx, string userId);

        /// <summary>
        /// 批量获取身份成员
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<UserMember> GetUserMemebers(Context ctx, List<string> userIds);

        /// <summary>
        /// 批量获取角色成员
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<RoleMember> GetRoleMemebers(Context ctx, List<string> roleIds);

        /// <summary>
        /// Accepts any IEnumerable&lt;IMember&gt; and returns void, so a result shows only through
        /// side effects or a ServiceFault.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void UpdateRowMemberNames(Context ctx, IEnumerable<IMember> imembers);
    }
}
