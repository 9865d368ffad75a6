using System.Collections.Generic;
using System.ServiceModel;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Rpc;
using Kingdee.BOS.WorkflowMember;
using Kingdee.BOS.Workflow.Contracts;

namespace Kingdee.BOS.Workflow.Contracts
{
    /// <summary>
    /// WCF contract for resolving approvers and the posts they hold. Posts come back as
    /// KeyValuePair&lt;int, string&gt; in some overloads and as long ids in others, so callers
    /// should not assume one id width across operations. GetFirstPost and GetUserPostList each have
    /// an overload with and without an org id; the org-scoped ones narrow the result to that
    /// organisation. GetPostsByDepartment takes includeChildDept to add lower departments.
    /// GetReceiverPostId and IsShowApprovalPostSelect work from a task (assign) id rather than a
    /// user alone.
    /// </summary>
    [ServiceContract]
    [RpcServiceError]
    public interface IWorkflowParticipantService
    {
        /// <summary>
        /// 获取用户的岗位
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="userIds">用户ID</param>
        /// <returns>岗位列表</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObjectCollection GetUserPostList(Context ctx, List<long> userIds);

        /// <summary>
        /// 获取用户的岗位
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="userId">用户Id</param>
        /// <returns>岗位列表</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        IEnumerable<KeyValuePair<int, string>> GetUserPostList(Context ctx, long userId);

        /// <summary>
        /// 获取用户的第一个岗位
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="userId">用户Id</param>
        /// <param name="orgId">组织Id</param>
        /// <returns>岗位列表</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        IEnumerable<KeyValuePair<int, string>> GetFirstPost(Context ctx, long userId, long orgId);

        /// <summary>
        /// 获取用户的第一个岗位
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="userId">用户Id</param>
        /// <returns>岗位列表</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        IEnumerable<KeyValuePair<int, string>> GetFirstPost(Context ctx, long userId);

        /// <summary>
        /// 通过登录组织获取岗位
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="userId"></param>
        /// <param name="orgId"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        IEnumerable<KeyValuePair<int, string>> GetUserPostListByOrg(Context ctx, long userId, long orgId);

        /// <summary>
        /// 获取人员列表
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="memberList">成员Id</param>
        /// <returns>用户列表</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        IList<UserMember> GetUserList(Context ctx, IEnumerable<IMember> memberList);

        /// <summary>
        ///  获取接收人岗位
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="assignId">任务Id</param>
        /// <param name="receiverId">接收者Id</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        int[] GetReceiverPostId(Context ctx, string assignId, long receiverId);

        /// <summary>
        /// 按员工找其任职岗位
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="staffIds">员工Id</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        IEnumerable<long> GetPostByStaff(Context ctx, IEnumerable<long> staffIds);

        /// <summary>
        /// 获取动态参与者的类型
        /// </summary>
        /// <param name="ctx">上下文</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Dictionary<string,string> GetParticipantType(Context ctx);

        /// <summary>
        /// 部门获取岗位
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="deptId">部门Id</param>
        /// <param name="includeChildDept">包含下级</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        long[] GetPostsByDepartment(Context ctx, long deptId, bool includeChildDept);

        /// <summary>
        /// 是否显示任职岗位选择
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="assignId">任务Id</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        bool IsShowApprovalPostSelect(Context ctx, string assignId);
        /// <summary>
        /// 组织获取岗位
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="orgId"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        IEnumerable<long> GetPostListByOrg(Context ctx, long orgId);
    }
}
