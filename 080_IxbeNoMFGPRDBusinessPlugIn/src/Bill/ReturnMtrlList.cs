/*
 * Customizes a return-material bill list so that push and tracking operations reach extra target
 * bills. When the push form opens, it adds work-order, move-material and month-end transfer
 * targets to the bill list. It also registers replace relations that map the selected return
 * entries to PPBOM entries, using IDs fetched through service helpers. When push tracking results
 * are shown, it swaps the track result for the target form using the same entry lookups. Clicking
 * the work-order or source bill number buttons in an entry opens the related bill list.
 */
using Kingdee.BOS;
using Kingdee.BOS.BusinessEntity.BillTrack;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.PRD;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.MFG.PRD.Business.PlugIn.Bill
{
	public class ReturnMtrlList : BaseControlList
	{
		public override void OnShowConvertOpForm(ShowConvertOpFormEventArgs e)
		{
			base.OnShowConvertOpForm(e);
			// The negated inequality means this runs only for Push; other convert operations keep
			// the base behaviour.
			if (!(e.ConvertOperation != FormOperationEnum.Push))
			{
				List<ConvertBillElement> list = null;
				if (e.Bills != null)
				{
					// A Bills value that is not a List<ConvertBillElement> casts to null, and the
					// next step starts an empty list instead.
					list = (e.Bills as List<ConvertBillElement>);
				}
				if (list == null)
				{
					list = new List<ConvertBillElement>();
				}
				ConvertBillElement convertBillElement = new ConvertBillElement();
				convertBillElement.FormID = "PRD_MO";
				list.Add(convertBillElement);
				// This relation for the work order is registered without entry ID lists, unlike
				// the two registered below.
				e.AddReplaceRelation("PRD_PPBOM", convertBillElement.FormID);
				ConvertBillElement moveMtrlElement = new ConvertBillElement();
				moveMtrlElement.FormID = "PRD_MOVEMTRL";
				list.Add(moveMtrlElement);
				List<long> returnEntryIds = null;
				// The keys of the selected rows become returnEntryIds, which drive the lookup of
				// PPBOM and source business entry IDs.
				base.GetSelectRowsKeyList(e.SelectedRows, out returnEntryIds);
				DynamicObjectCollection sourceAndTargetIdsByReturnEntryIds = MoveMtrlServiceHelper.GetSourceAndTargetIdsByReturnEntryIds(base.Context, returnEntryIds);
				List<string> ppbomEntryIds = new List<string>();
				List<string> srcBizEntryIds = new List<string>();
				// Each result row adds one entry to both lists at the same time, so ppbomEntryIds and
				// srcBizEntryIds stay paired by index.
				foreach (DynamicObject dynamicObject in sourceAndTargetIdsByReturnEntryIds)
				{
					ppbomEntryIds.Add(dynamicObject["PPBOMENTRYID"].ToString());
					srcBizEntryIds.Add(dynamicObject["SRCBIZENTRYID"].ToString());
				}
				// The two lists are paired by index; for example, result rows (101, 7) and (102,
				// 9) give [101, 102] and [7, 9].
				e.AddReplaceRelation("PRD_PPBOM", moveMtrlElement.FormID, ppbomEntryIds, srcBizEntryIds);

                // Bills is set here and again at the end to the same list object, so the month-end
                // element added below is included either way.
                e.Bills = list;
                {
                    ConvertBillElement monEndTransferElement = new ConvertBillElement();
                    monEndTransferElement.FormID = "PRD_MonEndTransfer";
                    list.Add(monEndTransferElement);
                    // The entry keys are read from the list view's selected rows here, not from
                    // e.SelectedRows.
                    string[] entryPrimaryKeyValues = this.ListView.SelectedRowsInfo.GetEntryPrimaryKeyValues();
                    //2.获取源单分录主键字段的值，并将其转换为Int64类型
                    DynamicObjectCollection dynamicObjectCollection = PRDCommonServiceHelper.GetEntryIsForTansfer(base.Context, (from o in entryPrimaryKeyValues
                                                                                                                                select OtherExtend.ConvertTo<long>(o, 0L)).ToList<long>(), "T_PRD_RETURNMTRLENTRY_A", "T_PRD_RETURNMTRLENTRY");
                    // Both projections walk the same collection in order, so these two lists stay
                    // paired by index like the ones above.
                    var idSrcBizEntryIds = (from o in dynamicObjectCollection select o["FSRCBIZENTRYID"].ToString()).ToList<string>();
                    var idPPBOMEntryIds = (from o in dynamicObjectCollection select o["FPPbomEntryId"].ToString()).ToList<string>();
                    e.AddReplaceRelation("PRD_PPBOM", monEndTransferElement.FormID, idPPBOMEntryIds, idSrcBizEntryIds);
                    e.Bills = list;
                }
			}
		}

		public override void OnShowTrackResult(ShowTrackResultEventArgs e)
		{
			base.OnShowTrackResult(e);
			// Only a Push trace with a non-null result is handled, and that result is treated as a
			// BillNode.
			if (!(e.TrackOperation != FormOperationEnum.Push))
			{
				if (e.TrackResult != null)
				{
					BillNode billNode = e.TrackResult as BillNode;
					string text = (e.TargetFormKey != null) ? e.TargetFormKey : e.TargetFormKey;
					string upperTargetFormKey = text.ToUpperInvariant();
					string a = upperTargetFormKey;
					// For month-end transfer, the selected entries' source business entry IDs
					// become longs, with 0 for values that cannot be converted, and are passed on
					// to replace the result.
					if (a == "PRD_MONENDTRANSFER")
					{
						string[] entryPrimaryKeyValues = this.ListView.SelectedRowsInfo.GetEntryPrimaryKeyValues();
						DynamicObjectCollection entryIsForTansfer = PRDCommonServiceHelper.GetEntryIsForTansfer(base.Context, (from o in entryPrimaryKeyValues
																															 select OtherExtend.ConvertTo<long>(o, 0L)).ToList<long>(), "T_PRD_RETURNMTRLENTRY_A", "T_PRD_RETURNMTRLENTRY");
						var idBillEntryIds = (from o in entryIsForTansfer select OtherExtend.ConvertTo<long>(o["FSRCBIZENTRYID"], 0L)).ToList<long>();
						e.TrackResult = this.GetReplacedTrackResult(billNode, e.TargetFormKey, idBillEntryIds);
					}
					else
					{
						// Other targets are replaced only when the node's form key differs from
						// the target, ignoring case; move-material also uses the event's replace
						// relations.
						if (!billNode.FormKey.Equals(e.TargetFormKey, StringComparison.OrdinalIgnoreCase))
						{
							e.TrackResult = (StringUtils.EqualsIgnoreCase(e.TargetFormKey, "PRD_MOVEMTRL") ? this.GetReplacedTrackResultForMoveMtrl(billNode, e.TargetFormKey, e.ReplaceRelations) : this.GetReplacedTrackResult(billNode, e.TargetFormKey));
						}
					}
				}
			}
		}

		public override void EntryButtonCellClick(EntryButtonCellClickEventArgs e)
		{
			base.EntryButtonCellClick(e);
			// Any field key other than FMOBILLNO and FSRCBILLNO falls through with no extra
			// action.
			string a = e.FieldKey.ToUpper();
			if (!(a == "FMOBILLNO"))
			{
				if (a == "FSRCBILLNO")
				{
					// The source bill's type comes from the entry's FSrcBillType field, so no
					// fixed form ID is given.
					MFGBillUtil.ShowBillListByNumber(this.ListView, e.Row, "FEntity_FENTRYID", "FEntrySrcInterId", "", new Tuple<string, string>("PRD_ReturnMtrl", ""), "FSrcBillType");
				}
			}
			else
			{
				MFGBillUtil.ShowBillListByNumber(this.ListView, e.Row, "FEntity_FENTRYID", "FMoId", "PRD_MO", new Tuple<string, string>("PRD_ReturnMtrl", ""), "");
			}
		}
	}
}
