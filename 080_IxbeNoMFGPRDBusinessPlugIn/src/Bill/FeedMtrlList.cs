/*
 * Adjusts push and bill-tracking behaviour for the feed material list, and opens linked bills from
 * entry button cells. On a push, the conversion form gets two extra target bills, a production
 * order and a month-end transfer. Each is added as a replacement for the PRD_PPBOM relation. The
 * month-end transfer link uses the rows that GetEntryIsForTansfer returns for the selected entry
 * keys. OnShowTrackResult repeats that lookup so tracking for that target uses the same source
 * entries. Other push targets have their track result replaced only when the returned node's form
 * differs from the requested one.
 */
using Kingdee.BOS;
using Kingdee.BOS.BusinessEntity.BillTrack;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.Bill.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Interaction;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.BusinessCommon;
using IxbeNo.MFG.ServiceHelper.PRD;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.MFG.PRD.Business.PlugIn.Bill
{
	public class FeedMtrlList : BaseControlList
	{
		public override void OnShowConvertOpForm(ShowConvertOpFormEventArgs e)
		{
			base.OnShowConvertOpForm(e);
			if (e.ConvertOperation == FormOperationEnum.Push)
			{
				List<ConvertBillElement> list = null;
				if (e.Bills != null)
				{
					// If Bills holds some other collection type, the cast yields null and the
					// existing bills are replaced by a fresh list rather than extended.
					list = (e.Bills as List<ConvertBillElement>);
				}
				if (list == null)
				{
					list = new List<ConvertBillElement>();
				}
				ConvertBillElement convertBillElement = new ConvertBillElement();
				convertBillElement.FormID = "PRD_MO";
				list.Add(convertBillElement);
				e.AddReplaceRelation("PRD_PPBOM", convertBillElement.FormID);
				e.Bills = list;
				ConvertBillElement monEndTransferElement = new ConvertBillElement();
				monEndTransferElement.FormID = "PRD_MonEndTransfer";
				list.Add(monEndTransferElement);
				string[] entryPrimaryKeyValues = this.ListView.SelectedRowsInfo.GetEntryPrimaryKeyValues();
				// Selected entry keys are converted to long with 0 as the default before being
				// passed to the lookup, together with the two named feed material tables.
				DynamicObjectCollection entryIsForTansfer = PRDCommonServiceHelper.GetEntryIsForTansfer(this.Context, (from o in entryPrimaryKeyValues
				select o.ConvertTo(0L)).ToList<long>(), "T_PRD_FEEDMTRLDATA_Q", "T_PRD_FEEDMTRLDATA");
				List<string> replaceId = (from o in entryIsForTansfer
				select o["FSRCBIZENTRYID"].ToString()).ToList<string>();
				List<string> mainId = (from o in entryIsForTansfer
				select o["FPPBOMENTRYID"].ToString()).ToList<string>();
				// mainId and replaceId are built from the same rows in the same order, so position
				// i of one pairs with position i of the other.
				e.AddReplaceRelation("PRD_PPBOM", monEndTransferElement.FormID, mainId, replaceId);
				// Assigns the same list object again, which now also holds the month-end transfer
				// element added after the first assignment.
				e.Bills = list;
			}
		}

		public override void OnShowTrackResult(ShowTrackResultEventArgs e)
		{
			base.OnShowTrackResult(e);
			if (e.TrackOperation == FormOperationEnum.Push)
			{
				if (e.TrackResult != null)
				{
					BillNode billNode = e.TrackResult as BillNode;
					string text = e.TargetFormKey.ToUpperInvariant();
					string targetKey = text;
					// The target key was upper-cased first, so this comparison ignores the case of
					// TargetFormKey.
					if (targetKey == "PRD_MONENDTRANSFER")
					{
						string[] entryPrimaryKeyValues = this.ListView.SelectedRowsInfo.GetEntryPrimaryKeyValues();
						DynamicObjectCollection entryIsForTansfer = PRDCommonServiceHelper.GetEntryIsForTansfer(this.Context, (from o in entryPrimaryKeyValues
						select o.ConvertTo(0L)).ToList<long>(), "T_PRD_FEEDMTRLDATA_Q", "T_PRD_FEEDMTRLDATA");
						List<long> mainBillIds = (from o in entryIsForTansfer
						select o["FSRCBIZENTRYID"].ConvertTo(0L)).ToList<long>();
						e.TrackResult = this.GetReplacedTrackResult(billNode, e.TargetFormKey, mainBillIds);
					}
					else
					{
						if (!billNode.FormKey.Equals(e.TargetFormKey, StringComparison.OrdinalIgnoreCase))
						{
							e.TrackResult = this.GetReplacedTrackResult(billNode, e.TargetFormKey);
						}
					}
				}
			}
		}

		public override void EntryButtonCellClick(EntryButtonCellClickEventArgs e)
		{
			base.EntryButtonCellClick(e);
			string fieldKey = e.FieldKey.ToUpper();
			// The negated test sends FMOBILLNO to the else branch, and any field other than the
			// two handled here does nothing.
			if (!(fieldKey == "FMOBILLNO"))
			{
				if (fieldKey == "FENTRYSRCBILLNO")
				{
					MFGBillUtil.ShowBillListByNumber(this.ListView, e.Row, "FEntity_FENTRYID", "FEntrySrcInterId", "", new Tuple<string, string>("PRD_FeedMtrl", ""), "FEntrySrcBillType");
				}
			}
			else
			{
				MFGBillUtil.ShowBillListByNumber(this.ListView, e.Row, "FEntity_FENTRYID", "FMoId", "PRD_MO", new Tuple<string, string>("PRD_FeedMtrl", ""), "");
			}
		}
	}
}
