using Kingdee.BOS.Core;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.IBPM.Model.Element
{
	/// <summary>
	/// 成员描述包
	/// </summary>
	public interface IMemberWrapper
	{
		/// <summary>
		/// 仅支持大部分类型的用户
		/// </summary>
		/// <param name="ctx">上下文</param>
		/// <param name="members">成员集</param>
		/// <returns></returns>
		UserMember[] GetUserMember(Context ctx, IEnumerable<IMember> members);

		/// <summary>
		/// 变量集
		/// </summary>
		/// <param name="ctx">上下文</param>
		/// <param name="members">成员集</param>
		/// <returns></returns>
		UserMember[] GetVariableUsers(Context ctx, IEnumerable<IVariableMember> members);

		/// <summary>
		/// 岗位id集
		/// </summary>
		/// <param name="ctx">上下文</param>
		/// <param name="members">成员集</param>
		/// <returns></returns>
		IEnumerable<long> GetVariablePosts(Context ctx, IEnumerable<IVariableMember> members);
		/// <summary>
		/// 获得有效的人员
		/// </summary>
		/// <param name="ctx">上下文</param>
		/// <param name="memberList">成员集</param>
		/// <returns></returns>
		List<IMember> GetValidMember(Context ctx, IEnumerable<IMember> memberList);

		/// <summary>
		/// 检验成员合法
		/// </summary>
		/// <param name="ctx">上下文</param>
		/// <param name="memberList">成员集</param>
		/// <returns></returns>
		List<String> CheckMember(Context ctx,IEnumerable<IMember> memberList);

		/// <summary>
		/// 检验人员合法
		/// </summary>
		/// <param name="ctx">上下文</param>
		/// <param name="memberList">成员集</param>
		/// <param name="objectTypeId">成员类型</param>
		/// <returns></returns>
		List<String> CheckMemberValidation(Context ctx, IEnumerable<IMember> memberList,string objectTypeId);
	}
}
