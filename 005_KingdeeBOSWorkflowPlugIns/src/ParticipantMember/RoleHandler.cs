/*
 * Supplies the entry, base-data field, form IDs and selection filter that the base handler uses
 * for role participants; the same role form serves both combination and plain selection.
 */
using Kingdee.BOS.Workflow.Models.Members;

namespace Kingdee.BOS.Workflow.PlugIns.ParticipantMember
{
    public class RoleHandler : BaseHandler<RoleMember>
    {

        internal const string RoleFormId = "WF_D_ParticipantRole";

        internal const string RoleMembersFormId = "WF_D_RoleMembers";

        internal const string ENTITYKEY = "FRoles";

        /// <summary>
        /// Unlike the other handlers' filters, this one tests only FFORBIDSTATUS.
        /// </summary>
        internal const string FILTERSTRING = "FFORBIDSTATUS = 'A'";

        public override string BatchSettingFormId => RoleMembersFormId;

        public override string CombinationFormId => RoleFormId;

        public override string FormId => RoleFormId;

        public override string EntityKey => ENTITYKEY;

        public override string FieldKey => "FBaseRole";

        public override string Filter => FILTERSTRING;
    }
}
