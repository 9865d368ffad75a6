/*
 * Narrows the list of this bill type to documents whose bill number starts with "SR". It adds that
 * condition on top of whatever filter the base list plug-in prepares.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Util;
using IxbeNo.MFG.BusinessCommon.BillPlugIn;
using System.ComponentModel;

namespace IxbeNo.MFG.PLN.Business.PlugIn.Bill.SimuMrp
{
    [Description("模拟组织间需求单 - 列表")]
    public class SimROList : AbstractMFGListPlugIn
    {
        public override void PrepareFilterParameter(FilterArgs e)
        {
            base.PrepareFilterParameter(e);
            // A row with bill number SR001 passes this LIKE test, and one with SM001 does not.
            string filterString = string.Format(" FBILLNO LIKE N'SR%' ");
            // Joining with AND keeps every condition already in e.FilterString.
            e.FilterString = StringUtils.JoinFilterString(e.FilterString, filterString, "AND");
        }
    }
}
