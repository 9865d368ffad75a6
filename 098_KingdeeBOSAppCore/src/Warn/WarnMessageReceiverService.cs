/*
 * Sorts a warning's receivers into two sets in one pass. Members implementing IVariableMember are
 * stored as they are in UserVariableMembers. Every other non-null member is collected and handed
 * in a single batch to the user repository, and the UserMember results are added through
 * AddUserMember. A null or empty list yields an empty collection without touching the repository.
 */
using System.Collections.Generic;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Contracts.Workflow;
using Kingdee.BOS.Workflow.Models.Member;
using Kingdee.BOS.WorkflowMember;

namespace Kingdee.BOS.App.Core.Warn
{
    /// <summary>
    /// 预警消息接收人服务: sorts the receivers of a warning into the variable members (kept for the caller, which
    /// resolves them against its document) and the others, which the user repository resolves to users.
    /// </summary>
    public class WarnMessageReceiverService
    {
        public UserMemberReceiverCollection GeUserMemberReceiverCollection(Context ctx, List<IMember> receivers)
        {
            UserMemberReceiverCollection collection = new UserMemberReceiverCollection();
            if (receivers == null || receivers.Count == 0)
            {
                return collection;
            }
            List<IMember> members = new List<IMember>();
            foreach (IMember receiver in receivers)
            {
                // Null entries fail both tests and are dropped.
                if (receiver is IVariableMember)
                {
                    collection.UserVariableMembers.Add(receiver);
                }
                else if (receiver != null)
                {
                    members.Add(receiver);
                }
            }
            if (members.Count > 0)
            {
                // The repository is fetched only when there is something to resolve, and the
                // finally block closes it even when GetUserList throws.
                IUserRepository userRepository = ServiceHelper.GetService<IUserRepository>();
                try
                {
                    List<UserMember> users = userRepository.GetUserList(ctx, members);
                    // If the repository returns null, the collection holds only the variable
                    // members.
                    if (users != null)
                    {
                        users.ForEach(collection.AddUserMember);
                    }
                }
                finally
                {
                    ServiceFactory.CloseService(userRepository);
                }
            }
            return collection;
        }
    }
}
