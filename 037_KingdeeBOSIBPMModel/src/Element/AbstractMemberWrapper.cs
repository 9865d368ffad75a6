using System;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.IBPM.Model.Element
{
	/// <summary>
	/// 参与人包装器
	/// </summary>
	public abstract class AbstractMemberWrapper : IMemberWrapper
	{
		//------------------------------------------IMemberWrapper-----------------------------------
		/// <summary>
		/// 获取用户参与人
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="members"></param>
		/// <returns></returns>
		public virtual UserMember[] GetUserMember(Context ctx, IEnumerable<IMember> members)
		{
			// The base wrapper returns null rather than an empty array, so callers must check for
			// null.
			return null;
		}

		/// <summary>
		/// 获取变量参与人
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="members"></param>
		/// <returns></returns>
		public virtual UserMember[] GetVariableUsers(Context ctx, IEnumerable<IVariableMember> members)
		{
			var ls = new List<UserMember>();
			return ls.ToArray();
		}

		/// <summary>
		/// 获取岗位变量参与人
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="members"></param>
		/// <returns></returns>
		public virtual IEnumerable<long> GetVariablePosts(Context ctx, IEnumerable<IVariableMember> members)
		{
			var ls = new List<long>();
			return ls;
		}

		/// <summary>
		/// 获取有效的参与人
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="memberList"></param>
		/// <returns></returns>
		public virtual List<IMember> GetValidMember(Context ctx, IEnumerable<IMember> memberList)
		{
			return new List<IMember>();
		}

		/// <summary>
		/// 检查参与人是否存在问题
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="memberList"></param>
		/// <returns></returns>
		public virtual List<string> CheckMember(Context ctx, IEnumerable<IMember> memberList)
		{
			return new List<string>();
		}


        /// <summary>
        /// 检查参与人是否存在问题
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="memberList"></param>
        /// <returns></returns>
        public virtual List<string> CheckMemberValidation(Context ctx, IEnumerable<IMember> memberList, string objectTypeId)
        {
            return new List<string>();
        }

		/// <summary>
		/// 获取参与人的ID值
		/// </summary>
		/// <param name="members"></param>
		protected HashSet<long> GetMemberIds(IEnumerable<IMember> members)
		{
			var ex = new HashSet<long>();
			foreach (IMember member in members)
			{
				// Ids must be numeric text; zero ids are skipped and repeats are kept only once.
				long id = Convert.ToInt64(member.Id);
				if (id != 0 && !ex.Contains(id))
				{
					ex.Add(id);
				}
			}

			return ex;
		}

        /// <summary>
        /// 获取参与人的ID值(支持参与人列表)
        /// </summary>
        /// <param name="members"></param>
        protected HashSet<long> GetMemberIdWarppers(IEnumerable<IVariableMember> members)
        {
            var userIds = new HashSet<long>();
            foreach (IVariableMember member in members)
            {
                // IdWarpper is set only after the expression is parsed; a null value here would
                // throw on Split.
                var memberIds = member.IdWarpper;
                foreach (var idTemp in memberIds.Split(','))
                {
                    // Empty parts, for example from "12,,34" or a trailing comma, are skipped
                    // instead of failing the conversion.
                    if (string.IsNullOrWhiteSpace(idTemp))
                    {
                        continue;
                    }

                    var idTempInt = Convert.ToInt64(idTemp);
                    // Zero ids are dropped and each user id is kept once, so "5,5,0" gives just
                    // {5}.
                    if (idTempInt != 0
                        && !userIds.Contains(idTempInt))
                    {
                        userIds.Add(idTempInt);
                    }
                }
            }

            return userIds;
        }

		/// <summary>
		/// 给UserMember设置类型标识
		/// </summary>
		/// <param name="users"></param>
		/// <param name="memberTypeId"></param>
		protected void SetMemberTypeId(IEnumerable<UserMember> users, string memberTypeId)
		{
			// A null or empty set is left as is; the set is enumerated twice, once to count and
			// once to assign.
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
