/*
 * A list plug-in that handles two user actions. A reserve-link query operation is cancelled and
 * replaced by a linked-query form. A button click in the order-number cell opens the matching
 * production-order bills.
 */
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using IxbeNo.Core.MFG.Utils;
using System;
using System.ComponentModel;

namespace IxbeNo.MFG.PRD.Business.PlugIn.Bill
{
	[Description("生产用料清单变更单列表插件")]
	public class PPBOMChangeList : BaseControlList
	{
		public override void BeforeDoOperation(BeforeDoOperationEventArgs e)
		{
			base.BeforeDoOperation(e);
			string text = e.Operation.FormOperation.Operation.ToUpperInvariant();
			if (text != null && text == "RESERVELINKQUERYOP")
			{
				// Cancelling stops the platform's default handling of the operation, so only the
				// form shown below runs.
				e.Cancel = true;
				new ReserveLinkQueryPlugIn(base.View, "FMaterialID2", "PRD_PPBOM", "FEntity", "FPPBOMId", "FPPBOMEntryId").ShowForm();
			}
		}

		public override void EntryButtonCellClick(EntryButtonCellClickEventArgs e)
		{
			base.EntryButtonCellClick(e);
			string text = e.FieldKey.ToUpper();
			if (text != null && text == "FMOBILLNO1")
			{
				MFGBillUtil.ShowBillListByNumber(base.ListView, e.Row, "FEntity_FENTRYID", "FMoId1", "PRD_MO", new Tuple<string, string>("PRD_PPBOMChange", ""), "");
			}
		}
	}
}
