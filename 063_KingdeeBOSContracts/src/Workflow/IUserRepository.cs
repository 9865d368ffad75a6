using System.Collections.Generic;
using Kingdee.BOS.Core;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.WorkflowMember;

namespace Kingdee.BOS.Contracts.Workflow
{
    /// <summary> 
    /// 用户仓储接口
    /// </summary>
    public interface IUserRepository
    {
        /// <summary> 获取用户集合数据，包括当前用户名 </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="memberList">干系人集合</param>
        /// <param name="userNames">用户名</param>
        /// <returns>从数据库中获取的成员集合</returns>
        List<UserMember> GetUserList(Context ctx, IEnumerable<IMember> memberList, out string userNames);

        /// <summary>
        /// 获取用户集合数据
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="memberList">用户集</param>
        /// <returns>从数据库中获取的成员集合</returns>
        List<UserMember> GetUserList(Context ctx, IEnumerable<IMember> memberList);

        /// <summary>
        /// 获取用户集合数据，不更新用户名
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="memberList">用户集</param>
        /// <returns>从数据库中获取的成员集合</returns>
        List<UserMember> GetUserListNoUpdateUserName(Context ctx, IEnumerable<IMember> memberList);

        /// <summary>
        /// 更新用户名。
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="userMemberList">用户成员集</param>
        /// <returns>用户成员</returns>
        List<UserMember> SetUserName(Context ctx, List<UserMember> userMemberList);

        /// <summary> 获取用户拼接的用户名字符串 </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="userIds">用户编号集合</param>
        /// <returns>用户名拼接</returns>
        string GetUserNames(Context ctx, IEnumerable<long> userIds);

        /// <summary>
        /// 获取合法系统成员集。
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="memberList">系统成员</param>
        /// <returns>合法系统成员集</returns>
        List<IMember> GetValidMember(Context ctx, IEnumerable<IMember> memberList);

        /// <summary> 检查干系人集合 </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="memberList">干系人集合</param>
        /// <returns>异常消息</returns>
        List<string> CheckMember(Context ctx, IEnumerable<IMember> memberList);

        /// <summary> 获取用户服务多维地址管理 </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="userIds">人员内码集合</param>
        /// <returns>服务多维地址集合</returns>
        DynamicObjectCollection GetUserAddressBook(Context ctx, List<long> userIds);

        /// <summary> 获取用户发送邮件账户信息集合 </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="userIds">人员内码集合</param>
        /// <returns>发送邮件账户信息集合</returns>
        DynamicObjectCollection GetUserSendMailVirtualAccount(Context ctx, List<long> userIds);

        /// <summary> 获取干系人的消息变量内容 </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="memberList">干系人集合</param>
        /// <returns>变量内容集合</returns>
        List<string> GetMessageVariableValues(Context ctx, IEnumerable<IMember> memberList);

        /// <summary>
        /// 获取用户集合数据
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="memberList">用户集</param>
        /// <returns>从数据库中获取的成员集合</returns>
        List<UserMember> GetUserListUnLimit(Context ctx, IEnumerable<IMember> memberList);
    }
}
