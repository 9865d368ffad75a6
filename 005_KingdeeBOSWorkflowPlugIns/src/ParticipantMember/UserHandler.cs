/*
 * Participant handler for users that supplies only its form ids, the FUsers entity key, the
 * FBaseUser field key and a user filter; all other behaviour comes from BaseHandler<UserMember>.
 */
using Kingdee.BOS.Workflow.Models.Members;
using Kingdee.BOS.WorkflowMember;

namespace Kingdee.BOS.Workflow.PlugIns.ParticipantMember
{
    public class UserHandler : BaseHandler<UserMember>
    {
        internal const string UserFormId = "WF_D_ParticipantUser";
        internal const string UserMembersFormId = "WF_D_UserMembers";
        internal const string ENTITYKEY = "FUsers";
        /// <summary>
        /// Filter text limiting users to FFORBIDSTATUS 'A' and FUserType '1' while excluding the
        /// single FUserID 16394.
        /// </summary>
        internal const string FILTERSTRING = "FUserID <> 16394  AND FFORBIDSTATUS = 'A' AND FUserType = '1'";

        public override string BatchSettingFormId
        {
            get
            {
                return UserHandler.UserMembersFormId;
            }
        }

        public override string CombinationFormId
        {
            get
            {
                return UserHandler.UserFormId;
            }
        }

        /// <summary>
        /// FormId and CombinationFormId both return the participant user form, while
        /// BatchSettingFormId returns the user members form.
        /// </summary>
        public override string FormId
        {
            get
            {
                return UserHandler.UserFormId;
            }
        }

        public override string EntityKey
        {
            get
            {
                return "FUsers";
            }
        }

        public override string FieldKey
        {
            get
            {
                return "FBaseUser";
            }
        }

        /// <summary>
        /// Returns the same text as FILTERSTRING.
        /// </summary>
        public override string Filter
        {
            get
            {
                return "FUserID <> 16394  AND FFORBIDSTATUS = 'A' AND FUserType = '1'";
            }
        }
    }
}
