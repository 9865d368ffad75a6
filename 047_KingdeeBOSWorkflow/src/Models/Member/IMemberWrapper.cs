using System.Collections;
using System.Collections.Generic;
using Kingdee.BOS.WorkflowMember;

namespace Kingdee.BOS.Workflow.Models.Member
{
    /// <summary>
    /// Turns configured workflow participants into concrete users and positions.
    /// </summary>
    public interface IMemberWrapper
    {
        /// <summary>
        /// 获取用户成员组集合
        /// </summary>
        /// <param name="members"></param>
        /// <returns></returns>
        WorkflowMember.UserMember[] GetUserMember(Context ctx, IEnumerable<WorkflowMember.IMember> members);

        /// <summary>
        /// 根据动态参与者集合获取相应的用户
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="members"></param>
        /// <returns></returns>
        WorkflowMember.UserMember[] GetVariableUsers(Context ctx,
            IEnumerable<IVariableMember> members);

        /// <summary>
        /// 根据动态参与者集合获取相应的职位
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="members"></param>
        /// <returns></returns>
        IEnumerable<long> GetVariablePosts(Context ctx, IEnumerable<IVariableMember> members);

        /// <summary>
        /// 获取正常的成员，此处主要是集成了BF的非切换执行人，当非切换执行人的处理人为空，那么就默认用模板审核参与者
        /// </summary>
        /// <param name="memberList"></param>
        /// <returns></returns>
        List<IMember> GetValidMember(Context ctx, IEnumerable<WorkflowMember.IMember> memberList);

        /// <summary>
        /// 检测成员给定类型的成员类型是否可用
        /// </summary>
        /// <param name="memberList"></param>
        /// <returns></returns>
        List<string> CheckMember(Context ctx, IEnumerable<WorkflowMember.IMember> memberList);

        /// <summary>
        /// 检测成员类型是否可用
        /// </summary>
        /// <param name="memberList"></param>
        /// <param name="objectTypeId"></param>
        /// <returns></returns>
        List<string> CheckMemberValidation(Context ctx, IEnumerable<WorkflowMember.IMember> memberList, string objectTypeId);

    }
}
