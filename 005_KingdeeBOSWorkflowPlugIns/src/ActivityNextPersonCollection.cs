/*
 * Builds, for one workflow activity, the list of candidate next handlers and the list of actual
 * handlers as NextPersonUserMember entries carrying selection state, posts and participant
 * definitions. The constructor records the activity id and a scheme name, then fills the handler
 * list and the candidate list. Both fill steps copy those two values into every entry they create,
 * so the values must be set first. Later calls can rebuild the handler list or reset the selection
 * flags.
 */
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Models.ApprovalAssignment;
using Kingdee.BOS.WorkflowMember;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.Workflow.PlugIns
{
    /// <summary>
    /// 节点下一处理人信息合集
    /// </summary>
    internal class ActivityNextPersonCollection
    {
        /// <summary>
        /// Scheme name of the first actual participant entry, or empty when there is none; it is
        /// stamped on each entry this class creates.
        /// </summary>
        private string _schemeName;


        public ActivityNextPersonCollection(NextPersonModel nextPersonModel, List<UserMember> actualHandlerList, List<UserMember> userMemberList)
        {
            this.ActualHandlerList = new List<NextPersonUserMember>();
            this.AllUserMembers = new List<NextPersonUserMember>();

            this.ActivityId = nextPersonModel.ActivityId;
            this._schemeName = nextPersonModel.ActualParticipantsList.Count > 0 ? nextPersonModel.ActualParticipantsList[0].SchemeName : String.Empty;

            UpdateActualHandlerList(nextPersonModel, actualHandlerList);
            InitUserMembers(nextPersonModel, userMemberList);
        }


        public void InitUserMembers(NextPersonModel nextPersonModel, List<UserMember> userMemberList)
        {
            foreach (UserMember userMember in userMemberList)
            {
                // Users are merged by id, ignoring case, so a person listed under several posts
                // yields one entry whose UserPost gathers each distinct post.
                NextPersonUserMember selectMember = AllUserMembers.FirstOrDefault(m => m.Member.Id.EqualsIgnoreCase(userMember.Id));
                if (selectMember == null)
                {
                    // A new entry is selected when no selection list is given, or when the
                    // selection list holds the same id, compared with == and so case-sensitive.
                    selectMember = new NextPersonUserMember()
                    {
                        Member = userMember,
                        SchemeName = this._schemeName,
                        Selected = nextPersonModel.SelectUserList == null || nextPersonModel.SelectUserList.FirstOrDefault(m => m.Id == userMember.Id) != null,
                        ActivityId = this.ActivityId,
                        RejectPolicy = RejectPolicy.CurActivityParticipant
                    };
                    AllUserMembers.Add(selectMember);
                }
                // Overwritten on each repeat of the user, so the last post seen wins; a zero here
                // is resolved by the second loop below.
                selectMember.SelectPostId = userMember.PostId;
                if (!selectMember.UserPost.Contains(userMember.PostId))
                {
                    selectMember.UserPost.Add(userMember.PostId);
                }
                // Collects the definition of every actual participant entry that resolved to this
                // user; an empty result keeps the definitions set earlier.
                var list = nextPersonModel.ActualParticipantsList.Where(m => m.ActualUserMember.Count(n => n.Id == userMember.Id) > 0).Select(m => m.ParticipantsDefinition).ToList();
                if (!list.IsEmpty())
                {
                    selectMember.ParticipantsDefinition = list;
                }
            }
            //此处是为了有相同名称的部门岗位，下拉框中默认第一个
            foreach (NextPersonUserMember member in this.AllUserMembers)
            {
                // Only entries whose chosen post is zero get a default: UserPost [0, 12] gives 12
                // and [5, 0] gives 5, while a lone 0 clears the list instead.
                if (member.SelectPostId == 0 && !member.IsPostCtrlParticipantType && !member.UserPost.IsEmpty())
                {
                    if (member.UserPost.Count == 1 && member.UserPost[0] == 0)
                    {
                        member.UserPost.Clear();
                        continue;
                    }
                    // UserPost holds distinct ids, so when the first one is 0 the second is
                    // nonzero.
                    member.SelectPostId = member.UserPost[0] == 0 ? member.UserPost[1] : member.UserPost[0];
                }
            }
        }

        public void UpdateSelectUserMembers(List<UserMember> selectUserMemberList)
        {
            // Replaces every Selected flag: members whose id is in the list are selected and all
            // others are cleared, so an empty list deselects everyone.
            HashSet<string> ids = new HashSet<string>(selectUserMemberList.Select(m => m.Id));
            AllUserMembers.ForEach(m => m.Selected = ids.Contains(m.Member.Id));
        }

        public void UpdateActualHandlerList(NextPersonModel nextPersonModel, List<UserMember> actualHandlerList)
        {
            // Rebuilt from scratch on each call, so an empty input leaves no actual handlers.
            this.ActualHandlerList.Clear();
            if (actualHandlerList.IsEmpty())
            {
                return;
            }
            var ids = new List<string>();
            foreach (UserMember userMember in actualHandlerList)
            {
                // Duplicate ids are skipped, so only the first occurrence's post is kept, unlike
                // InitUserMembers, which merges posts.
                if (!ids.Contains(userMember.Id))
                {
                    ids.Add(userMember.Id);
                    // Actual handlers always start selected, with the single post they arrived
                    // with.
                    var member = new NextPersonUserMember()
                    {
                        Member = userMember,
                        SchemeName = this._schemeName,
                        Selected = true,
                        ActivityId = this.ActivityId,
                        RejectPolicy = RejectPolicy.CurActivityParticipant
                    };
                    member.SelectPostId = userMember.PostId;
                    if (!member.UserPost.Contains(userMember.PostId))
                    {
                        member.UserPost.Add(userMember.PostId);
                    }
                    var list = nextPersonModel.ActualParticipantsList.Where(m => m.ActualUserMember.Count(n => n.Id == userMember.Id) > 0).Select(m => m.ParticipantsDefinition).ToList();
                    if (!list.IsEmpty())
                    {
                        member.ParticipantsDefinition = list;
                    }
                    this.ActualHandlerList.Add(member);
                }
            }
        }

        public int ActivityId { get; set; }
        public List<NextPersonUserMember> ActualHandlerList { get; set; }

        public List<NextPersonUserMember> AllUserMembers { get; set; }
    }
}
