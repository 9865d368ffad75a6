/*
 * Provides default IMemberWrapper behaviour for participant wrappers. Every lookup is virtual and
 * returns either null (GetUserMember) or an empty collection, so a subclass overrides only the
 * queries it supports. The protected helpers turn member ids into numbers: GetMemberIds reads
 * IMember.Id and GetMemberIdWarppers reads the IdWarpper resolved on variable members. Each helper
 * splits its text on commas into a set of distinct non-zero longs. SetMemberTypeId then stamps the
 * participant type on the users a subclass found.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.WorkflowMember;
using Kingdee.BOS.Workflow.Models.Members;
using Kingdee.BOS.Workflow.Models.EnumStatus;

namespace Kingdee.BOS.Workflow.Models.Member
{
	/// <summary>
	/// 抽象的成员包装类
	/// </summary>
	public abstract class AbstractMemberWrapper : IMemberWrapper
	{
		/// <summary>
		/// 获取用户
		/// </summary>
		/// <param name="ctx">当前用户上下文</param>
		/// <param name="members">成员</param>
		public virtual UserMember[] GetUserMember(Context ctx, IEnumerable<IMember> members)
		{
			// Returns null, not an empty array, when a subclass does not override it.
			return null;
		}

		public virtual UserMember[] GetVariableUsers(Context ctx, IEnumerable<IVariableMember> members)
		{
			List<UserMember> list = new List<UserMember>();
			return list.ToArray();
		}

		public virtual IEnumerable<long> GetVariablePosts(Context ctx, IEnumerable<IVariableMember> members)
		{
			List<long> list = new List<long>();
			return list;
		}

		public virtual List<IMember> GetValidMember(Context ctx, IEnumerable<IMember> memberList)
		{
			return new List<IMember>();
		}

		public virtual List<String> CheckMember(Context ctx, IEnumerable<IMember> memberList)
		{
			return new List<String>();
		}

		public virtual List<String> CheckMemberValidation(Context ctx, IEnumerable<IMember> memberList, string objectTypeId)
		{
			return new List<String>();
		}

		/// <summary>
		/// Example: ids "12,,0" and "7,12" give {12, 7}, because blank pieces and zero are skipped
		/// and duplicates collapse. A non-numeric piece makes Convert.ToInt64 throw.
		/// </summary>
		protected HashSet<long> GetMemberIds(IEnumerable<IMember> members)
		{
			HashSet<long> hashSet = new HashSet<long>();
			foreach (IMember member in members)
			{
				if (string.IsNullOrWhiteSpace(member.Id))
				{
					continue;
				}
				string[] array = member.Id.Split(',');
				string[] memberIds = array;
				foreach (string text in memberIds)
				{
					if (string.IsNullOrWhiteSpace(text))
					{
						continue;
					}
					long num = Convert.ToInt64(text);
					if (num != 0L && !hashSet.Contains(num))
					{
						hashSet.Add(num);
					}
				}
			}
			return hashSet;
		}

		/// <summary>
		/// Parses the same way as GetMemberIds but reads IdWarpper, which SetMemberWrapper or
		/// SetPreMemberWrapper fills on each member, so one of those must have run first.
		/// </summary>
		protected HashSet<long> GetMemberIdWarppers(IEnumerable<IVariableMember> members)
		{
			HashSet<long> hashSet = new HashSet<long>();
			foreach (IVariableMember member in members)
			{
				string[] array = member.IdWarpper.Split(',');
				string[] wrappedIds = array;
				foreach (string text in wrappedIds)
				{
					if (string.IsNullOrWhiteSpace(text))
					{
						continue;
					}
					long num = Convert.ToInt64(text);
					if (num != 0L && !hashSet.Contains(num))
					{
						hashSet.Add(num);
					}
				}
			}
			return hashSet;
		}

		protected void SetMemberTypeId(IEnumerable<UserMember> users, string memberTypeId)
		{
			// Null or empty input leaves nothing to change.
			if (users != null && users.Count() > 0)
			{
				foreach (UserMember user in users)
				{
					user.ParticipantType = memberTypeId;
				}
			}
		}
	}
}
