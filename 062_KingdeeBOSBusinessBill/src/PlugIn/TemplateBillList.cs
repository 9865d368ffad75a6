/*
 * List plug-in that passes BeforeDoOperation straight to the base class and has a helper that asks
 * the organization service whether given records are base data issued to the current organization;
 * EntityRowInfo is a small key/row holder declared alongside.
 */
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.ServiceHelper;
using System.Collections.Generic;

namespace Kingdee.BOS.Business.Bill.PlugIn
{
    /// <summary>
    /// Holds an entity key with a start row and a row count; the defaults (0, 1) describe just the
    /// first row.
    /// </summary>
    internal struct EntityRowInfo
    {
        public string EntityKey;
        public int RowIndex;
        public int RowCount;
        public EntityRowInfo(string key, int rowIndex = 0, int rowCount = 1)
        {
            EntityKey = key;
            RowIndex = rowIndex;
            RowCount = rowCount;
        }
    }

    public class TemplateBillList : AbstractListPlugIn
    {
        public override void BeforeDoOperation(BeforeDoOperationEventArgs e)
        {
            base.BeforeDoOperation(e);
        }

        /// <summary>
        /// 当前组织下是否为分配下发的基础资料
        /// </summary>
        private bool IsIssueBaseData(string pkIDs)
        {
            // Only the current organization is checked, so the answer says nothing about other
            // organizations.
            List<long> orgIds = new List<long>();
            orgIds.Add(this.Context.CurrentOrganizationInfo.ID);
            return OrganizationServiceHelper.IsIssueData(this.Context, this.View.BillBusinessInfo, pkIDs, orgIds);
        }
    }
}
