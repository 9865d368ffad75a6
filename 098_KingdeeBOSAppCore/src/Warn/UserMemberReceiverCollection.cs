using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.WorkflowMember;

namespace Kingdee.BOS.App.Core.Warn
{
    /// <summary>
    /// 预警接收人集合: the receivers of a warning resolved to users, and the variable members that can only be
    /// resolved against a business document (the caller fills their values and resolves them itself).
    /// </summary>
    public class UserMemberReceiverCollection
    {
        private readonly List<UserMember> _userMembers = new List<UserMember>();

        public UserMemberReceiverCollection()
        {
            this.UserVariableMembers = new List<IMember>();
        }

        /// <summary>The variable members among the receivers.</summary>
        public List<IMember> UserVariableMembers { get; private set; }

        /// <summary>Adds the user unless a user with the same Id is already there.</summary>
        public void AddUserMember(UserMember userMember)
        {
            if (userMember != null && !this._userMembers.Any(x => x.Id == userMember.Id))
            {
                this._userMembers.Add(userMember);
            }
        }

        /// <summary>The resolved users (a new list each call).</summary>
        public List<UserMember> GetUserMembers()
        {
            return new List<UserMember>(this._userMembers);
        }

        /// <summary>The ids of the resolved users (a new list each call; members whose Id is not a number are left out).</summary>
        public List<long> GetAllUserId()
        {
            List<long> userIds = new List<long>();
            foreach (UserMember userMember in this._userMembers)
            {
                long userId;
                if (long.TryParse(userMember.Id, out userId))
                {
                    userIds.Add(userId);
                }
            }
            return userIds;
        }
    }
}
