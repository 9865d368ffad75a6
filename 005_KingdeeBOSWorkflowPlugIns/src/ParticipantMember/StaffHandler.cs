/*
 * Gives the base handler the staff-participant settings: the FStaffs entry, the FBaseStaff field,
 * separate forms for batch setting and selection, and a status filter.
 */
using Kingdee.BOS.Workflow.Models.Members;

namespace Kingdee.BOS.Workflow.PlugIns.ParticipantMember
{
    public class StaffHandler : BaseHandler<StaffMember>
    {
        internal const string StaffFormId = "WF_D_ParticipantStaff";

        internal const string StaffMembersFormId = "WF_D_StaffMembers";

        internal const string ENTITYKEY = "FStaffs";

        /// <summary>
        /// StaffMembersEdit reuses this filter for the FBaseStaff F7 list.
        /// </summary>
        internal const string FILTERSTRING = "FDOCUMENTSTATUS = 'C' AND FFORBIDSTATUS = 'A'";

        public override string BatchSettingFormId => StaffMembersFormId;

        public override string CombinationFormId => StaffFormId;

        public override string FormId => StaffFormId;

        public override string EntityKey => ENTITYKEY;

        public override string FieldKey => "FBaseStaff";

        public override string Filter => FILTERSTRING;
    }
}
