/*
 * Holds one candidate handler for a workflow activity: the user, whether it is selected, its posts
 * and chosen post, and the participant definitions that produced it. Assigning the definitions
 * recomputes a display text built from the scheme name and the members' type names. ActivityId and
 * SchemeName must therefore already be set when the definitions are assigned, as they are when
 * object initializers set them first.
 */
using Kingdee.BOS.Workflow.Models.ApprovalAssignment;
using Kingdee.BOS.Workflow.Models.Members;
using Kingdee.BOS.WorkflowMember;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.Workflow.PlugIns
{
    public class NextPersonUserMember
    {
        public NextPersonUserMember()
        {
            this.Member = new UserMember();
            this.UserPost = new List<int>();
            // Assigned to the field so the setter is bypassed, which leaves ParticipantTypeText
            // null until definitions are assigned.
            this._participantsDefinition = new List<IMember>();
        }

        public int ActivityId { get; set; }

        public bool Selected { get; set; }

        public RejectPolicy RejectPolicy { get; set; }

        public string SchemeName { get; set; }

        public UserMember Member { get; set; }

        public int SelectPostId { get; set; }

        public List<int> UserPost { get; set; }

        private List<IMember> _participantsDefinition;

        

        public List<IMember> ParticipantsDefinition {
            get
            {
                return this._participantsDefinition;
            }
            set
            {
                this._participantsDefinition = value;
                // Activity 1 gets an empty type text; otherwise the text is rebuilt from the new
                // definitions, and every assignment resets the post-control flag to false.
                this.ParticipantTypeText = this.ActivityId == 1 ? "" : GetParticipantTypeText(value);
                this.IsPostCtrlParticipantType = false;
            }
        }

        public string ParticipantTypeText { get; private set; }

        private string GetParticipantTypeText(List<IMember> participantsDefinition)
        {
            Dictionary<string, string> dicParticipantType = new Dictionary<string, string>();
            foreach(IMember member in participantsDefinition)
            {
                string MemberTypeId = member.MemberTypeName(null);
                string ParticipantType = "";
                // Members are grouped by type name. The first member of a type adds the type alone
                // for combination and user members, or the type plus the member's name otherwise.
                // Later members of the same type append a comma and their name.
                if(!dicParticipantType.TryGetValue(MemberTypeId, out ParticipantType))
                {
                    if(member is CombinationMember || member is UserMember )
                    {
                        ParticipantType = MemberTypeId;
                    }
                    else
                    {
                        ParticipantType = MemberTypeId + "." + member.Name;
                    }
                    dicParticipantType.Add(MemberTypeId, ParticipantType);
                }
                else
                {
                    ParticipantType = ParticipantType + "," + member.Name;
                    dicParticipantType[MemberTypeId] = ParticipantType;
                }
            }
            // Example: scheme S with two members of type A named x and y, neither user nor
            // combination, gives S_A.x,y.
            return  this.SchemeName + "_" + string.Join(",", dicParticipantType.Values);
        }

        public bool IsPostCtrlParticipantType { get; private set; }
    }
}
