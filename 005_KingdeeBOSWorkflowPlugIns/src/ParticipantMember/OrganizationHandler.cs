/*
 * Supplies the fixed keys the generic base handler needs for organization participants: the entry
 * and base-data field the members live in, one form used for both combination and plain selection,
 * and a status filter for that selection.
 */
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Models.EnumStatus;
using Kingdee.BOS.Workflow.Models.Members;
using Kingdee.BOS.Workflow.PlugIns.PlugInHelper;
using Kingdee.BOS.Workflow.ServiceHelper;
using Kingdee.BOS.WorkflowMember;

namespace Kingdee.BOS.Workflow.PlugIns.ParticipantMember
{
    public class OrganizationHandler : BaseHandler<OrganizationMember>
    {
        internal const string ENTITYKEY = "FOrganizations";

        /// <summary>
        /// Selection is limited to records whose FDOCUMENTSTATUS is 'C' and whose FFORBIDSTATUS is
        /// 'A'.
        /// </summary>
        internal const string FILTERSTRING = "FDOCUMENTSTATUS = 'C' AND FFORBIDSTATUS = 'A'";

        internal const string PARTICIPANTID = "Organization";

        public override string EntityKey => ENTITYKEY;

        public override string FieldKey => "FBaseOrganization";

        public override string CombinationFormId => "ORG_OrganizationsForSelect";

        public override string FormId => "ORG_OrganizationsForSelect";

        public override string Filter => FILTERSTRING;
    }
}
