/*
 * Runs the edit form of a pick-material bill whose entry rows link back to PPBOM entries. It
 * redirects source tracking so that drawing and tracing go through production orders and move,
 * month-end transfer or issue-notice documents. It keeps each row's actual, stock and secondary
 * quantities in step through unit conversions, narrows BOM, owner, stock-status and lot lookups,
 * and can split a saved bill into one bill per warehouse. The isReValue flag stops a SetValue made
 * during conversion from converting again when DataChanged fires. After a QueryStock operation,
 * three dictionaries keyed by PPBOM entry id or row Seq mark the queried rows; the quantity
 * methods read them to cap actual quantity, and DataUpdateEnd clears them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.BusinessEntity.BillTrack;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.Bill.PlugIn.Args;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Interaction;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.BD.ServiceHelper;
using IxbeNo.Core.BD;
using IxbeNo.Core.BD.ServiceArgs;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PRD.ParamOption;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.Core.SCM;
using IxbeNo.Core.SCM.Args;
using IxbeNo.MFG.BusinessCommon.BillPlugIn;
using IxbeNo.MFG.BusinessCommon.BillPlugIn.Common;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.ENG;
using IxbeNo.MFG.ServiceHelper.PRD;
using PickBillView = IxbeNo.MFG.Common.BusinessEntity.PRD.PickBillView;

namespace IxbeNo.MFG.PRD.Business.PlugIn.Bill
{
	/// <summary>
	/// Relies on BaseControlEdit for helpers called through base or this, such as
	/// GetSelectRowsKeyOrBill, GetFirstEntityData, SetCurrId, GetOwnerFilterStr and
	/// GetReplacedTrackResult. The field-key overrides near the end tell that base which fields
	/// hold owner, VMI, MTO and flex data.
	/// </summary>
	public class PickMtrlEdit : BaseControlEdit
	{
		public override void AfterCreateNewData(EventArgs e)
		{
			base.AfterCreateNewData(e);
		}

		/// <summary>
		/// Acts only for the Draw operation. It rebuilds the list of source bills offered for
		/// drawing and adds replace relations so that PPBOM nodes are shown as the production
		/// order, as move-material entries, and, depending on the first row's source type, as
		/// month-end transfer or issue-notice entries.
		/// </summary>
		public override void OnShowConvertOpForm(ShowConvertOpFormEventArgs e)
		{
			base.OnShowConvertOpForm(e);
			if (e.ConvertOperation != FormOperationEnum.Draw)
			{
				return;
			}
			// Bills is read with an as-cast, so a value of any other collection type yields null
			// and a new empty list is used in its place.
			List<ConvertBillElement> list = null;
			if (e.Bills != null)
			{
				list = (e.Bills as List<ConvertBillElement>);
			}
			if (list == null)
			{
				list = new List<ConvertBillElement>();
			}
			if (!ListUtils.IsEmpty<ConvertBillElement>(list))
			{
				// The issue-notice element is taken out here and added back below only when the
				// first row's source business type asks for it.
				ConvertBillElement convertBillElement = list.Where((ConvertBillElement w) => w.FormID == "PRD_ISSUEMTRNOTICE").FirstOrDefault<ConvertBillElement>();
				list.Remove(convertBillElement);
			}
			ConvertBillElement moElement = new ConvertBillElement();
			moElement.FormID = "PRD_MO";
			list.Add(moElement);
			// This relation carries no entry id lists, so the production order replaces the PPBOM
			// node as a whole rather than entry by entry.
			e.AddReplaceRelation("PRD_PPBOM", moElement.FormID);
			ConvertBillElement moveMtrlElement = new ConvertBillElement();
			moveMtrlElement.FormID = "PRD_MOVEMTRL";
			list.Add(moveMtrlElement);
			List<long> selectedKeys = new List<long>();
			// The SelectByBillId user parameter decides whether the selection counts as whole
			// bills or as entry rows. The helper's bool result tells the service which kind of ids
			// selectedKeys holds.
			bool userParam = MFGBillUtil.GetUserParam<bool>(this.View, "SelectByBillId", false);
			string key = "FEntity";
			bool selectRowsKeyOrBill = base.GetSelectRowsKeyOrBill(e.SelectedRows, key, userParam, out selectedKeys);
			// Each returned row pairs a PPBOMENTRYID with an SRCBIZENTRYID. Both lists are filled
			// in the same loop, so index i of one matches index i of the other, and the relation
			// below depends on that pairing.
			DynamicObjectCollection sourceAndTargetIdsByPickMtrl = MoveMtrlServiceHelper.GetSourceAndTargetIdsByPickMtrl(this.Context, selectedKeys, selectRowsKeyOrBill);
			List<string> ppbomEntryIds = new List<string>();
			List<string> srcBizEntryIds = new List<string>();
			foreach (DynamicObject dynamicObject in sourceAndTargetIdsByPickMtrl)
			{
				ppbomEntryIds.Add(dynamicObject["PPBOMENTRYID"].ToString());
				srcBizEntryIds.Add(dynamicObject["SRCBIZENTRYID"].ToString());
			}
			e.AddReplaceRelation("PRD_PPBOM", moveMtrlElement.FormID, ppbomEntryIds, srcBizEntryIds);
			e.Bills = list;
			// Only row 0 of FEntity is read, so the first entry alone decides which extra source
			// type is offered for the whole selection.
			string value = MFGBillUtil.GetValue<string>(this.View.Model, "FSRCBIZBILLTYPE", 0, null, "FEntity");
			if (value == "PRD_MonEndTransfer")
			{
				ConvertBillElement monEndElement = new ConvertBillElement();
				monEndElement.FormID = "PRD_MonEndTransfer";
				list.Add(monEndElement);
				List<long> monEndPickEntryIds = new List<long>();
				// Unlike the move-material lookup, this one always treats the selected rows as
				// entry ids, whatever SelectByBillId says.
				selectRowsKeyOrBill = base.GetSelectRowsKeyList(e.SelectedRows, out monEndPickEntryIds);
				DynamicObjectCollection sourceAndTargetIdsByPickEntryIds = PRDMonEndTransferServiceHelper.GetSourceAndTargetIdsByPickEntryIds(this.Context, monEndPickEntryIds);
				List<string> monEndPpbomEntryIds = new List<string>();
				List<string> monEndSrcBizEntryIds = new List<string>();
				foreach (DynamicObject monEndLink in sourceAndTargetIdsByPickEntryIds)
				{
					monEndPpbomEntryIds.Add(monEndLink["PPBOMENTRYID"].ToString());
					monEndSrcBizEntryIds.Add(monEndLink["SRCBIZENTRYID"].ToString());
				}
				e.AddReplaceRelation("PRD_PPBOM", monEndElement.FormID, monEndPpbomEntryIds, monEndSrcBizEntryIds);
				e.Bills = list;
			}
			else if (value == "PRD_ISSUEMTRNOTICE")
			{
				// Mirrors the month-end branch, but uses the issue-material service to pair PPBOM
				// entries with source business entries.
				ConvertBillElement issueNoticeElement = new ConvertBillElement();
				issueNoticeElement.FormID = "PRD_ISSUEMTRNOTICE";
				list.Add(issueNoticeElement);
				List<long> issuePickEntryIds = null;
				selectRowsKeyOrBill = base.GetSelectRowsKeyList(e.SelectedRows, out issuePickEntryIds);
				DynamicObjectCollection issueLinks = IssueMtrlServiceHelper.GetSourceAndTargetIdsByPickEntryIds(this.Context, issuePickEntryIds);
				List<string> issuePpbomEntryIds = new List<string>();
				List<string> issueSrcBizEntryIds = new List<string>();
				foreach (DynamicObject issueLink in issueLinks)
				{
					issuePpbomEntryIds.Add(issueLink["PPBOMENTRYID"].ToString());
					issueSrcBizEntryIds.Add(issueLink["SRCBIZENTRYID"].ToString());
				}
				e.AddReplaceRelation("PRD_PPBOM", issueNoticeElement.FormID, issuePpbomEntryIds, issueSrcBizEntryIds);
				e.Bills = list;
			}
		}

		/// <summary>
		/// Acts only for Draw, and replaces the platform's track result for some targets. Month-end
		/// transfer is resolved from the SRCBIZENTRYID values of the rows. Issue notice and move
		/// material are resolved from the event's replace relations. Any other target falls back to
		/// the base replacement, but only when the tracked node's form differs from the target.
		/// </summary>
		public override void OnShowTrackResult(ShowTrackResultEventArgs e)
		{
			base.OnShowTrackResult(e);
			if (e.TrackOperation != FormOperationEnum.Draw)
			{
				return;
			}
			if (e.TrackResult != null)
			{
				BillNode billNode = e.TrackResult as BillNode;
				string text;
				// ToUpperInvariant never returns null, so this test passes whenever TargetFormKey
				// is set, and the comparisons below use upper-case literals.
				if ((text = e.TargetFormKey.ToUpperInvariant()) != null)
				{
					if (text == "PRD_MONENDTRANSFER")
					{
						Entity entity = this.View.BusinessInfo.GetEntity("FEntity");
						DynamicObjectCollection entityDataObject = this.View.Model.GetEntityDataObject(entity);
						// Reads every row in the entry, not just the selected ones. A row without
						// the value contributes 0.
						List<long> list = entityDataObject.Select((DynamicObject x) => x.GetDynamicValue<long>("SRCBIZENTRYID", 0L)).ToList<long>();
						e.TrackResult = this.GetReplacedTrackResult(billNode, e.TargetFormKey, list);
						return;
					}
					if (text == "PRD_ISSUEMTRNOTICE")
					{
						// When the tracked tree already starts at the issue-notice form, the
						// result is kept as it is.
						if (!billNode.FormKey.Equals(e.TargetFormKey, StringComparison.OrdinalIgnoreCase))
						{
							e.TrackResult = this.GetReplacedTrackResultForIssueMtrl(billNode, e.TargetFormKey, e.ReplaceRelations);
						}
						return;
					}
				}
				// Reached for every target other than the two handled above; move material gets
				// its own replacement that uses the relation lists.
				if (!billNode.FormKey.Equals(e.TargetFormKey, StringComparison.OrdinalIgnoreCase))
				{
					if (e.TargetFormKey.EqualsIgnoreCase("PRD_MOVEMTRL"))
					{
						e.TrackResult = this.GetReplacedTrackResultForMoveMtrl(billNode, e.TargetFormKey, e.ReplaceRelations);
						return;
					}
					e.TrackResult = this.GetReplacedTrackResult(billNode, e.TargetFormKey);
				}
			}
		}

		/// <summary>
		/// Push uses the first entity key that the base resolves from the bill's metadata.
		/// </summary>
		protected override string PushEnityKey
		{
			get
			{
				return base.GetFirstEntityKey();
			}
		}

		/// <summary>
		/// A click on the production-order number cell opens PRD_MO from the row's MoId. A click on
		/// the source bill number opens the form named by the row's SrcBillType, keyed by
		/// SrcInterId. Clicks on any other button cell do nothing.
		/// </summary>
		public override void EntryButtonCellClick(EntryButtonCellClickEventArgs e)
		{
			base.EntryButtonCellClick(e);
			string a;
			if ((a = e.FieldKey.ToUpper()) != null)
			{
				if (!(a == "FMOBILLNO"))
				{
					if (!(a == "FSRCBILLNO"))
					{
						return;
					}
					MFGBillUtil.ShowBillFormByNumber(this.View, e.Row, "ENTITY", "SrcInterId", "", "SrcBillType");
				}
				else
				{
					MFGBillUtil.ShowBillFormByNumber(this.View, e.Row, "ENTITY", "MoId", "PRD_MO", "");
					return;
				}
			}
		}

		/// <summary>
		/// A click in the serial sub-entity sets FIsAppInspect to "0" on every serial row that has
		/// a blank value. Then, if isQueryStock is set, the lot cell of the clicked row is redrawn
		/// once and the flag is cleared.
		/// </summary>
		public override void EntityRowClick(EntityRowClickEventArgs e)
		{
			base.EntityRowClick(e);
			if (e.Key.EqualsIgnoreCase("FSerialSubEntity"))
			{
				Entity entity = this.View.BusinessInfo.Entrys.Where((Entity en) => en.Key.EqualsIgnoreCase("FSerialSubEntity")).FirstOrDefault<Entity>();
				DynamicObjectCollection entityDataObject = this.View.Model.GetEntityDataObject(entity);
				foreach (DynamicObject dynamicObject in entityDataObject)
				{
					string dynamicValue = dynamicObject.GetDynamicValue<string>("IsAppInspect", null);
					if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(dynamicValue))
					{
						int rowSeq = dynamicObject.GetDynamicValue<int>("Seq", 0);
						// Seq is 1-based and SetValue takes a 0-based index, so a row with Seq 3
						// is written at index 2.
						this.View.Model.SetValue("FIsAppInspect", "0", rowSeq - 1);
					}
				}
			}
			if (this.isQueryStock)
			{
				this.View.UpdateView("FLot", e.Row);
				this.isQueryStock = false;
			}
		}

		/// <summary>
		/// The save is cancelled when ClearZeroRow reports that the entry would be empty; that
		/// method has already shown the message.
		/// </summary>
		public override void BeforeSave(BeforeSaveEventArgs e)
		{
			base.BeforeSave(e);
			if (!this.ClearZeroRow())
			{
				e.Cancel = true;
			}
		}

		/// <summary>
		/// Finds the edited row by matching Seq against Row + 1. If no row matches, the displayed
		/// sequence is out of step with the row index, so edits to the three quantity fields are
		/// refused with a notice. For FActualQty with IsMinQty on and a PPBOM entry that was
		/// stock-queried, the row is marked as queried and as filled in by hand, and SetActualQty
		/// later caps such rows.
		/// </summary>
		public override void BeforeUpdateValue(BeforeUpdateValueEventArgs e)
		{
			base.BeforeUpdateValue(e);
			Entity entity = this.View.BusinessInfo.GetEntity("FEntity");
			DynamicObject dynamicObject = this.View.Model.GetEntityDataObject(entity).Where((DynamicObject z) => z.GetDynamicValue<int>("Seq", 0) == e.Row + 1).FirstOrDefault<DynamicObject>();
			// This key test is case-insensitive, while the switch below compares e.Key against
			// "FActualQty" exactly.
			if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(dynamicObject) && (e.Key.ToUpperInvariant() == "FACTUALQTY" || e.Key.ToUpperInvariant() == "FSTOCKACTUALQTY" || e.Key.ToUpperInvariant() == "FSECACTUALQTY"))
			{
				this.View.ShowMessage(ResManager.LoadKDString("界面序号不正确，请点击保存操作，并重新打开界面！", "015078000036371", SubSystemType.MFG, new object[0]), MessageBoxType.Notice);
				e.Cancel = true;
			}
			string key;
			if ((key = e.Key) == null)
			{
				return;
			}
			if (key == "FActualQty")
			{
				// isReValue is set while this plug-in writes converted values itself, so such
				// writes are not marked as typed by the user.
				if (this.isReValue)
				{
					return;
				}
				bool srcPPBomQueried = false;
				long dynamicValue = dynamicObject.GetDynamicValue<long>("PPBomEntryId", 0L);
				// TryGetValue leaves srcPPBomQueried false when the row's PPBOM entry was not part
				// of the last QueryStock.
				this.DicIsSrcPPBOMQueryStock.TryGetValue(dynamicValue, out srcPPBomQueried);
				DynamicObject parameterData = this.View.Model.ParameterData;
				bool minQtyOn = false;
				if (!ObjectUtils.IsNullOrEmpty(parameterData))
				{
					minQtyOn = parameterData.GetDynamicObjectItemValue("IsMinQty", false);
				}
				if (srcPPBomQueried && minQtyOn)
				{
					DynamicObject editedRow = this.View.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("Entity", null)[e.Row];
					editedRow.GetDynamicValue<decimal>("AppQty", default(decimal));
					// The dictionaries are keyed by Seq (Row + 1), the same key HandlerQueryStock
					// stores, so both sources of marks line up.
					this.DicIsRowQueryStock[e.Row + 1] = true;
					if (this.DicIsActualFill.Keys.Contains(e.Row + 1))
					{
						this.DicIsActualFill[e.Row + 1] = true;
						return;
					}
					this.DicIsActualFill.Add(e.Row + 1, true);
				}
			}
		}

		/// <summary>
		/// Each handler checks the operation name itself, so only one of them acts for any given
		/// operation.
		/// </summary>
		public override void AfterDoOperation(AfterDoOperationEventArgs e)
		{
			base.AfterDoOperation(e);
			this.HandlerQueryStock(e);
			this.HandlerCalPickMtrlQty(e);
		}

		/// <summary>
		/// Runs only after QueryStock with IsMinQty on. It rebuilds the marks from the selected
		/// FEntity rows: each PPBOM entry id and each row Seq maps to true. For example, selected
		/// rows with Seq 1 and 3 that both point to PPBOM entry 501 give {501: true} and {1: true,
		/// 3: true}. The branch on an existing key only avoids a duplicate Add.
		/// </summary>
		private void HandlerQueryStock(AfterDoOperationEventArgs e)
		{
			DynamicObject parameterData = this.View.Model.ParameterData;
			bool minQtyEnabled = false;
			if (!ObjectUtils.IsNullOrEmpty(parameterData))
			{
				minQtyEnabled = parameterData.GetDynamicObjectItemValue("IsMinQty", false);
			}
			if (StringUtils.EqualsIgnoreCase(e.Operation.Operation, "QueryStock") && minQtyEnabled)
			{
				// Both maps are cleared first so that rows from an earlier query do not stay
				// marked.
				this.DicIsSrcPPBOMQueryStock.Clear();
				this.DicIsRowQueryStock.Clear();
				List<DynamicObject> list = this.View.GetSelectedRowDatas("FEntity").ToList<DynamicObject>();
				foreach (DynamicObject dynamicObject in list)
				{
					dynamicObject.GetDynamicValue<decimal>("AppQty", default(decimal));
					dynamicObject.GetDynamicValue<decimal>("ActualQty", default(decimal));
					long dynamicValue = dynamicObject.GetDynamicValue<long>("PPBomEntryId", 0L);
					int entrySeq = dynamicObject.GetDynamicValue<int>("Seq", 0);
					if (this.DicIsSrcPPBOMQueryStock.Keys.Contains(dynamicValue))
					{
						this.DicIsSrcPPBOMQueryStock[dynamicValue] = true;
						this.DicIsRowQueryStock[entrySeq] = true;
					}
					else
					{
						this.DicIsSrcPPBOMQueryStock.Add(dynamicValue, true);
						this.DicIsRowQueryStock.Add(entrySeq, true);
					}
				}
			}
		}

		/// <summary>
		/// After InventoryRefresh, the service recomputes the unsaved data object and returns a
		/// replacement. That replacement becomes the model's data and the view is redrawn.
		/// DataChanged is set so the form counts as modified, which also makes a stock split refuse
		/// to run until the bill is saved.
		/// </summary>
		private void HandlerCalPickMtrlQty(AfterDoOperationEventArgs e)
		{
			if (StringUtils.EqualsIgnoreCase(e.Operation.Operation, "InventoryRefresh"))
			{
				DynamicObject dataObject = this.View.Model.DataObject;
				dataObject.GetDynamicValue<string>("DocumentStatus", null);
				DynamicObject refreshedDataObject = PickMtrlServiceHelper.RefreshInvetoryDatasForUnSave(this.Context, dataObject);
				this.View.Model.DataObject = refreshedDataObject;
				this.View.UpdateView();
				this.View.Model.DataChanged = true;
			}
		}

		public override void BeforeDoOperation(BeforeDoOperationEventArgs e)
		{
			base.BeforeDoOperation(e);
		}

		/// <summary>
		/// Looks up the changed row by Seq = Row + 1 and sends each field to its own handler. A
		/// production org change sets the currency. A material change sets the default BOM. Each
		/// quantity field drives conversion of the other two quantities, skipped when no row
		/// matches. Dirty tagging runs for every field, including values written by the
		/// conversions.
		/// </summary>
		public override void DataChanged(DataChangedEventArgs e)
		{
			base.DataChanged(e);
			Entity entity = this.View.BusinessInfo.GetEntity("FEntity");
			DynamicObject dynamicObject = this.View.Model.GetEntityDataObject(entity).Where((DynamicObject z) => z.GetDynamicValue<int>("Seq", 0) == e.Row + 1).FirstOrDefault<DynamicObject>();
			string key = e.Field.Key;
			if (key == "FPrdOrgId")
			{
				base.SetCurrId("FPrdOrgId", "FCurrId");
			}
			else if (key == "FMaterialId")
			{
				long mainOrgId = MFGBillUtil.GetMainOrgId<long>(this.View);
				// The aux property passed here is 0; AuxpropDataChanged repeats the BOM lookup
				// with the row's aux property after a flex selection.
				long defaultBomKey = BOGaldeRoHelper.GetDefaultBomKey(this.View.Context, MFGBillUtil.GetValue<DynamicObject>(this.View.Model, "FMaterialId", e.Row, null, null), mainOrgId, 0L, 0);
				this.View.Model.SetValue("FBomId", defaultBomKey, e.Row);
			}
			else if (key == "FActualQty")
			{
				if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(dynamicObject))
				{
					this.UpdateActualQtyQty(dynamicObject);
				}
			}
			else if (key == "FStockActualQty")
			{
				if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(dynamicObject))
				{
					this.UpdateStockActualQtyQty(dynamicObject);
				}
			}
			else if (key == "FSecActualQty")
			{
				if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(dynamicObject))
				{
					this.UpdateSecActualQtyQty(dynamicObject);
				}
			}
			this.RecordEntityDataDirtyTag(e.Field, e.Row);
		}

		/// <summary>
		/// The query-stock marks only last until the platform signals the end of the current data
		/// update, so the capping logic sees them only within that update.
		/// </summary>
		public override void DataUpdateEnd()
		{
			base.DataUpdateEnd();
			this.DicIsSrcPPBOMQueryStock.Clear();
			this.DicIsRowQueryStock.Clear();
			this.DicIsActualFill.Clear();
		}

		/// <summary>
		/// Remembers the row's aux property id before the flex form opens, so that
		/// AfterShowFlexForm can tell whether it changed.
		/// </summary>
		public override void BeforeFlexSelect(BeforeFlexSelectEventArgs e)
		{
			base.BeforeFlexSelect(e);
			if (StringUtils.EqualsIgnoreCase(e.FieldKey, "FAuxPropId"))
			{
				this.lastAuxpropId = (this.View.Model.DataObject["Entity"] as DynamicObjectCollection)[e.Row].GetDynamicValue<long>("AuxPropId_Id", 0L);
			}
		}

		/// <summary>
		/// Only a confirmed (OK) flex selection on FAuxPropId triggers the BOM check.
		/// </summary>
		public override void AfterShowFlexForm(AfterShowFlexFormEventArgs e)
		{
			base.AfterShowFlexForm(e);
			if (e.Result == AfterShowFlexFormEventArgs.FormResult.OK && StringUtils.EqualsIgnoreCase(e.FlexField.Key, "FAuxPropId"))
			{
				this.AuxpropDataChanged(e.Row);
			}
		}

		/// <summary>
		/// Does nothing if the aux property equals the one stored before the flex form opened.
		/// Otherwise it looks up the default BOM for the material's master id, the main org and the
		/// new aux property. It writes FBomId only when the result differs from the current BOM, so
		/// no change event fires needlessly. Finally it stores the new id so the next comparison
		/// starts from it.
		/// </summary>
		private void AuxpropDataChanged(int row)
		{
			DynamicObjectCollection dynamicObject = this.View.Model.DataObject["Entity"] as DynamicObjectCollection;
			long dynamicValue = dynamicObject[row].GetDynamicValue<long>("AuxPropId_Id", 0L);
			if (dynamicValue == this.lastAuxpropId)
			{
				return;
			}
			long value = MFGBillUtil.GetValue<long>(this.View.Model, "FBomId", row, 0L, null);
			long rowMaterialId = MFGBillUtil.GetValue<long>(this.View.Model, "FMaterialId", row, 0L, null);
			long mainOrgId = MFGBillUtil.GetMainOrgId<long>(this.View);
			// Element 0 of the returned array is used as the material's master id for the BOM
			// lookup.
			long[] materialMasterAndUserOrgId = MaterialServiceHelper.GetMaterialMasterAndUserOrgId(this.Context, rowMaterialId);
			long defaultBomKey = BOGaldeRoHelper.GetDefaultBomKey(this.View.Context, materialMasterAndUserOrgId[0], mainOrgId, dynamicValue, 0);
			if (defaultBomKey != value)
			{
				this.View.Model.SetValue("FBomId", defaultBomKey, row);
			}
			this.lastAuxpropId = dynamicValue;
		}

		/// <summary>
		/// tbPull and tbSplitPull are cancelled when ValidatePush fails. tbStockSplit splits the
		/// bill by the row's StockId_Id. Any other bar item is left to the base.
		/// </summary>
		public override void BarItemClick(BarItemClickEventArgs e)
		{
			base.BarItemClick(e);
			string barItemKey;
			if ((barItemKey = e.BarItemKey) != null)
			{
				if (!(barItemKey == "tbSplitPull") && !(barItemKey == "tbPull"))
				{
					if (!(barItemKey == "tbStockSplit"))
					{
						return;
					}
				}
				else
				{
					e.Cancel = !this.ValidatePush();
					return;
				}
				this.SplitPickMtrl("StockId_Id");
			}
		}

		/// <summary>
		/// Locks the org fields before binding, so the lock state is based on the rows just loaded.
		/// </summary>
		public override void BeforeBindData(EventArgs e)
		{
			base.BeforeBindData(e);
			this.LockOrgOwner();
		}

		/// <summary>
		/// The IsSetPicker user parameter chooses which default is filled on a new bill: the picker
		/// when it is on, otherwise the stocker, never both.
		/// </summary>
		public override void AfterBindData(EventArgs e)
		{
			base.AfterBindData(e);
			if (MFGBillUtil.GetUserParam<bool>(this.View, "IsSetPicker", false))
			{
				this.SetPickerId();
				return;
			}
			this.SetStockerId();
		}

		/// <summary>
		/// Applies the shared field rules first: a true result cancels the lookup, and any other
		/// non-blank filter is ANDed onto the list filter. BOM lookups allow a single selection
		/// only. Lot lookups get an inventory filter built from the row's material, org, owner,
		/// keeper, stock and tracking fields, and can additionally hide lots that have no stock.
		/// </summary>
		public override void BeforeF7Select(BeforeF7SelectEventArgs e)
		{
			base.BeforeF7Select(e);
			string filter = e.ListFilterParameter.Filter;
			string f7Filter;
			if (this.GetF7AndSetNumberEvent(e.FieldKey, e.Row, out f7Filter))
			{
				e.Cancel = true;
			}
			else if (!string.IsNullOrWhiteSpace(f7Filter))
			{
				e.ListFilterParameter.Filter = base.SqlAppendAnd(e.ListFilterParameter.Filter, f7Filter);
			}
			if (e.FieldKey == "FBomId")
			{
				e.DynamicFormShowParameter.MultiSelect = false;
			}
			if (e.FieldKey == "FLot")
			{
				string lotFilter = F8GetLotForStockBill.GetLotF8InvFilter(this, new LotF8InvFilterArgBD
				{
					MaterialFieldKey = "FMaterialId",
					StockOrgFieldKey = "FStockOrgId",
					OwnerTypeFieldKey = "FOwnerTypeId",
					OwnerFieldKey = "FOwnerId",
					KeeperTypeFieldKey = "FKeeperTypeId",
					KeeperFieldKey = "FKeeperId",
					AuxpropFieldKey = "FAuxPropId",
					BomFieldKey = "FBomId",
					StockFieldKey = "FStockId",
					StockLocFieldKey = "FStockLocId",
					StockStatusFieldKey = "FStockStatusId",
					MtoFieldKey = "FMtoNo",
					ProjectFieldKey = "FProjectNo"
				}, e.Row);
				if (!string.IsNullOrWhiteSpace(lotFilter))
				{
					// With no filter yet, the lot filter is assigned directly so the text does not
					// begin with AND.
					if (string.IsNullOrEmpty(e.ListFilterParameter.Filter))
					{
						e.ListFilterParameter.Filter = lotFilter;
					}
					else
					{
						IRegularFilterParameter regularFilterParameter = e.ListFilterParameter;
						regularFilterParameter.Filter = regularFilterParameter.Filter + " AND " + lotFilter;
					}
				}
				// The hide-zero-lot clause is considered only when IsButtonClick is false, and it
				// depends on the current user's parameters for this form.
				if (!e.IsButtonClick)
				{
					Form form = this.View.BillBusinessInfo.GetForm();
					if (form != null && !string.IsNullOrWhiteSpace(form.Id))
					{
						// BOS_BillUserParameter holds the parameter metadata unless the form names
						// its own parameter object.
						string text = "BOS_BillUserParameter";
						if (!string.IsNullOrWhiteSpace(form.ParameterObjectId))
						{
							text = form.ParameterObjectId;
						}
						FormMetadata formMetadata = MetaDataServiceHelper.Load(this.View.Context, text, true) as FormMetadata;
						if (formMetadata != null)
						{
							DynamicObject dynamicObject = UserParamterServiceHelper.Load(this.View.Context, formMetadata.BusinessInfo, this.View.Context.UserId, form.Id, "UserParameter");
							bool hideZeroLots = false;
							// HideZeroInvLot counts only when the property exists and has a
							// non-blank value; otherwise zero-stock lots stay visible.
							if (dynamicObject.DynamicObjectType.Properties.ContainsKey("HideZeroInvLot") && dynamicObject["HideZeroInvLot"] != null && !string.IsNullOrWhiteSpace(dynamicObject["HideZeroInvLot"].ToString()))
							{
								hideZeroLots = Convert.ToBoolean(dynamicObject["HideZeroInvLot"]);
							}
							if (hideZeroLots)
							{
								// InvMatchType defaults to "1" when missing or blank. Only "1"
								// appends the EXISTS clause, which keeps lots that have a row in
								// T_STK_INVENTORY with non-zero base or secondary quantity.
								string invMatchType = "1";
								if (dynamicObject.DynamicObjectType.Properties.ContainsKey("InvMatchType") && dynamicObject["InvMatchType"] != null && !string.IsNullOrWhiteSpace(dynamicObject["InvMatchType"].ToString()))
								{
									invMatchType = dynamicObject["InvMatchType"].ToString();
								}
								if (invMatchType == "1")
								{
									e.ListFilterParameter.Filter += " AND  EXISTS (SELECT 1 FROM T_STK_INVENTORY TI WHERE FLOTID = TI.FLOT AND (TI.FBASEQTY <> 0 OR TI.FSECQTY <> 0) ) ";
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Applies the same field rules when a value is typed as a number. Nothing is cancelled
		/// here; instead a blocked field receives the " 1 = 0 " filter, so no typed number
		/// resolves. FParentMaterialId also sets IsShowApproved to false.
		/// </summary>
		public override void BeforeSetItemValueByNumber(BeforeSetItemValueByNumberArgs e)
		{
			base.BeforeSetItemValueByNumber(e);
			string filter = e.Filter;
			// The out parameter replaces the local that was first set from e.Filter, so only the
			// helper's filter is appended.
			this.GetF7AndSetNumberEvent(e.BaseDataFieldKey, e.Row, out filter);
			if (!string.IsNullOrWhiteSpace(filter))
			{
				e.Filter = base.SqlAppendAnd(e.Filter, filter);
			}
			if (StringUtils.EqualsIgnoreCase(e.BaseDataFieldKey, "FParentMaterialId"))
			{
				e.IsShowApproved = false;
			}
		}

		/// <summary>
		/// Returns true to block a lookup and puts a matching filter in the out parameter.
		/// FPrdOrgId is blocked with an error while the stock org is empty. FOwnerId gets an owner
		/// filter based on owner type and stock org. Both stock-status fields are filtered by the
		/// row's stock. FBomId gets the approved-BOM filter. Other keys return false with a null
		/// filter.
		/// </summary>
		private bool GetF7AndSetNumberEvent(string fieldKey, int eRow, out string filter)
		{
			bool result = false;
			filter = null;
			string key;
			if ((key = fieldKey) != null)
			{
				if (!(key == "FPrdOrgId"))
				{
					if (!(key == "FOwnerId"))
					{
						if (!(key == "FStockStatusId") && !(key == "FProxyStockStatusId"))
						{
							if (!(key == "FBomId"))
							{
								return result;
							}
							result = this.GetBomFilterSql(eRow, out filter);
						}
						else
						{
							result = this.GetStockStatusFilterStr(eRow, "FStockId", out filter);
						}
					}
					else
					{
						result = this.GetOwnerFilterStr("FOwnerTypeId", "FStockOrgId", 112L, out filter, false, -1);
					}
				}
				else
				{
					long value = MFGBillUtil.GetValue<long>(this.Model, "FStockOrgId", -1, 0L, null);
					if (value <= 0L)
					{
						result = true;
						this.View.ShowErrMessage(ResManager.LoadKDString("请先录入发料组织的内容！", "015078000002329", SubSystemType.MFG, new object[0]), "", MessageBoxType.Notice);
					}
				}
			}
			// A blocked field gets a filter that matches no row, which matters for number entry,
			// where there is no cancel flag.
			if (result)
			{
				filter = " 1 = 0 ";
			}
			return result;
		}

		/// <summary>
		/// Only for a new bill that has no stocker yet. It asks the staff service for the current
		/// user's operator of type "WHY" in the bill's stock org and writes that id to FSTOCKERID.
		/// </summary>
		private void SetStockerId()
		{
			if (this.View.OpenParameter.Status == OperationStatus.ADDNEW)
			{
				long dynamicValue = this.View.Model.DataObject.GetDynamicValue<long>("FSTOCKERID_Id", 0L);
				if (dynamicValue <= 0L)
				{
					long billStockOrgId = this.View.Model.DataObject.GetDynamicValue<long>("StockOrgId_Id", 0L);
					dynamicValue = StaffServiceHelper.GetUserOperatorId(this.Context, this.Context.UserId, billStockOrgId, "WHY");
					this.View.Model.SetValue("FSTOCKERID", dynamicValue);
				}
			}
		}

		/// <summary>
		/// Only for a new bill. It takes FSTAFFID from the first staff record linked to the current
		/// user; nothing is set when there are no linked records.
		/// </summary>
		private void SetPickerId()
		{
			if (this.View.OpenParameter.Status == OperationStatus.ADDNEW)
			{
				List<DynamicObject> userLinkInfo = MFGServiceHelper.GetUserLinkInfo(this.Context, this.Context.UserId);
				if (!ListUtils.IsEmpty<DynamicObject>(userLinkInfo))
				{
					long dynamicValue = userLinkInfo.FirstOrDefault<DynamicObject>().GetDynamicValue<long>("FSTAFFID", 0L);
					this.Model.SetValue("FPickerId", dynamicValue);
				}
			}
		}

		/// <summary>
		/// Builds a filter of the approved BOM ids for the row's material master, the stock org and
		/// the aux property. For example, ids 11 and 12 give " FID IN (11,12) ". When there are no
		/// rows or the row has no material, the filter limits by FMATERIALID = 0, and when no BOM
		/// is approved it is FID = 0. Every path returns false, so a BOM lookup is never cancelled,
		/// only narrowed.
		/// </summary>
		private bool GetBomFilterSql(int eRow, out string filter)
		{
			filter = null;
			DynamicObjectCollection dynamicObjectCollection = this.View.Model.DataObject["Entity"] as DynamicObjectCollection;
			if (ListUtils.IsEmpty<DynamicObject>(dynamicObjectCollection))
			{
				filter = string.Format("FMATERIALID={0}", 0);
				return false;
			}
			DynamicObject dynamicObject = dynamicObjectCollection[eRow]["MaterialId"] as DynamicObject;
			long num = 0L;
			if (dynamicObject == null)
			{
				filter = string.Format("FMATERIALID={0}", 0);
				return false;
			}
			num = dynamicObject.GetDynamicValue<long>("msterID", 0L);
			long value = MFGBillUtil.GetValue<long>(this.View.Model, "FStockOrgId", -1, 0L, "FBillHead");
			long dynamicValue = dynamicObjectCollection[eRow].GetDynamicValue<long>("AuxPropId_Id", 0L);
			List<long> list = new List<long>();
			// A positive aux property id uses the id overload; otherwise the aux property object
			// itself, which may be null, is passed.
			if (dynamicValue > 0L)
			{
				list = BOGaldeRoHelper.GetApprovedBomIdByOrgId(this.View.Context, num, value, dynamicValue);
			}
			else
			{
				DynamicObject rowAuxProp = dynamicObjectCollection[eRow]["AuxPropId"] as DynamicObject;
				list = BOGaldeRoHelper.GetApprovedBomIdByOrgId(this.View.Context, num, value, rowAuxProp);
			}
			if (!ListUtils.IsEmpty<long>(list))
			{
				filter = string.Format(" FID IN ({0}) ", string.Join<long>(",", list));
			}
			else
			{
				filter = string.Format(" FID={0}", 0);
			}
			return false;
		}

		/// <summary>
		/// Treats the entry's current row as the new copy and makes it share the source row's
		/// GroupRow. If the source row has no group yet, it first receives a new sequential GUID,
		/// so both rows carry the same value afterwards.
		/// </summary>
		public override void AfterCopyRow(AfterCopyRowEventArgs e)
		{
			base.AfterCopyRow(e);
			int entryCurrentRowIndex = this.View.Model.GetEntryCurrentRowIndex("FEntity");
			EntryEntity entryEntity = this.View.BusinessInfo.GetEntryEntity("FEntity");
			DynamicObject entityDataObject = this.View.Model.GetEntityDataObject(entryEntity, e.Row);
			DynamicObject currentRowData = this.View.Model.GetEntityDataObject(entryEntity, entryCurrentRowIndex);
			string text = entityDataObject.GetDynamicValue<string>("GroupRow", null);
			if (string.IsNullOrWhiteSpace(text))
			{
				text = SequentialGuid.NewGuid().ToString();
				MFGBillUtil.SetValue(this.View, "FGroupRow", entityDataObject, text);
			}
			MFGBillUtil.SetValue(this.View, "FGroupRow", currentRowData, text);
		}

		/// <summary>
		/// Runs only when the IsClearZeroRow parameter is on, and returns true otherwise. It
		/// removes every row whose ActualQty is zero, walking backwards so that a removal does not
		/// shift rows not yet checked, and refreshes the view and sequence numbers when something
		/// was removed. For example, quantities 5, 0 and 2 leave two rows, numbered 1 and 2. An
		/// entry that is empty before or after this shows the required-entry message and returns
		/// false.
		/// </summary>
		private bool ClearZeroRow()
		{
			DynamicObject parameterData = this.Model.ParameterData;
			if (parameterData != null && parameterData["IsClearZeroRow"].ConvertTo(false))
			{
				DynamicObjectCollection dynamicValue = this.View.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("Entity", null);
				if (ListUtils.IsEmpty<DynamicObject>(dynamicValue))
				{
					this.View.ShowErrMessage("", ResManager.LoadKDString("分录“明细”是必填项。", "015078000010987", SubSystemType.MFG, new object[0]), MessageBoxType.Notice);
					return false;
				}
				bool zeroRowRemoved = false;
				for (int i = dynamicValue.Count - 1; i >= 0; i--)
				{
					decimal rowActualQty = dynamicValue[i].GetDynamicValue("ActualQty", default(decimal));
					// The double negative reads as ActualQty == 0.
					if (!(rowActualQty != 0m))
					{
						dynamicValue.RemoveAt(i);
						zeroRowRemoved = true;
					}
				}
				if (zeroRowRemoved)
				{
					MFGBillUtil.UpdateViewAndSeq(this.View, "FEntity", "Entity", true);
				}
				if (dynamicValue.Count == 0)
				{
					this.View.ShowErrMessage("", ResManager.LoadKDString("分录“明细”是必填项。", "015078000010987", SubSystemType.MFG, new object[0]), MessageBoxType.Notice);
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Checks the stock org and then the production org; only the first missing one is
		/// reported.
		/// </summary>
		private bool ValidatePush()
		{
			long value = MFGBillUtil.GetValue<long>(this.Model, "FStockOrgId", -1, 0L, null);
			if (value <= 0L)
			{
				this.View.ShowErrMessage(ResManager.LoadKDString("请先录入发料组织的内容！", "015078000002329", SubSystemType.MFG, new object[0]), "", MessageBoxType.Notice);
				return false;
			}
			long headPrdOrgId = MFGBillUtil.GetValue<long>(this.Model, "FPrdOrgId", -1, 0L, null);
			if (headPrdOrgId <= 0L)
			{
				this.View.ShowErrMessage(ResManager.LoadKDString("请先录入生产组织的内容！", "015078000002330", SubSystemType.MFG, new object[0]), "", MessageBoxType.Notice);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Passes true to the lock helper when no row carries a PPBOM entry link and false
		/// otherwise; the helper's flag sets the lock state of both org fields.
		/// </summary>
		private void LockOrgOwner()
		{
			bool isCreateOrder = !this.IsExistNormalData();
			MFGBillUtil.LockField(this.View, "FStockOrgId", isCreateOrder, -1);
			MFGBillUtil.LockField(this.View, "FPrdOrgId", isCreateOrder, -1);
		}

		/// <summary>
		/// True when the first entity has at least one row whose PPBomEntryId, read as an int, is
		/// positive.
		/// </summary>
		private bool IsExistNormalData()
		{
			DynamicObjectCollection firstEntityData = base.GetFirstEntityData();
			if (firstEntityData == null || firstEntityData.Count<DynamicObject>() <= 0)
			{
				return false;
			}
			IEnumerable<DynamicObject> enumerable = from w in firstEntityData
			where w.GetDynamicObjectItemValue<int>("PPBomEntryId", 0) > 0
			select w;
			return enumerable.Count<DynamicObject>() > 0;
		}

		/// <summary>
		/// Refuses to run while the form has unsaved changes. It groups rows by the non-zero value
		/// of the split key; rows with 0 stay in the original. The group enumerated first also
		/// stays, and each further group is cloned into a new bill holding only its rows. For
		/// example, stocks A, B, A, 0 keep A and 0 here and move B. Whether new bills or the
		/// trimmed original are saved first depends on the stock parameter UpdateStockPoint.
		/// </summary>
		private void SplitPickMtrl(string splitKey)
		{
			if (this.View.Model.DataChanged)
			{
				this.View.ShowMessage(ResManager.LoadKDString("界面有变动,请先保存单据", "015078000038969", SubSystemType.MFG, new object[0]), MessageBoxType.Notice);
				return;
			}
			DynamicObject dataObject = this.View.Model.DataObject;
			// The key may hold several parts separated by '|', but groups are built only when it
			// has exactly one part.
			string[] splitKeys = splitKey.Split(new char[]
			{
				'|'
			});
			DynamicObjectCollection dataEntitys = this.View.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("Entity", null);
			Dictionary<long, IGrouping<long, DynamicObject>> dictionary = new Dictionary<long, IGrouping<long, DynamicObject>>();
			List<DynamicObject> list = new List<DynamicObject>();
			List<DynamicObject> movedEntryRows = new List<DynamicObject>();
			if (splitKeys.Length == 1)
			{
				IEnumerable<DynamicObject> splitKeyedEntitys = dataEntitys.Where((DynamicObject w) => w.GetDynamicValue<long>(splitKeys[0], 0L) != 0L);
				dictionary = splitKeyedEntitys.GroupBy((DynamicObject g) => g.GetDynamicValue<long>(splitKeys[0], 0L)).ToDictionary((IGrouping<long, DynamicObject> d) => d.Key);
			}
			if (ListUtils.IsEmpty<DynamicObject>(dataEntitys))
			{
				this.View.ShowMessage(ResManager.LoadKDString("生产领料单明细表体为空或仓库全为空，无需分仓领料", "015078000021840", SubSystemType.MFG, new object[0]), MessageBoxType.Notice);
				return;
			}
			// A single group means every stocked row already shares one warehouse, so there is
			// nothing to split.
			if (dictionary.Keys.Count<long>() == 1)
			{
				this.View.ShowMessage(ResManager.LoadKDString("生产领料单明细表体不存在仓库不一致的分录，无需分仓领料", "015078000021841", SubSystemType.MFG, new object[0]), MessageBoxType.Notice);
				return;
			}
			int num = 0;
			using (Dictionary<long, IGrouping<long, DynamicObject>>.Enumerator enumerator = dictionary.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					KeyValuePair<long, IGrouping<long, DynamicObject>> keyValuePair = enumerator.Current;
					num++;
					if (num != 1)
					{
						DynamicObject newBill = OrmUtils.Clone(dataObject, false, true) as DynamicObject;
						DynamicObjectCollection dynamicValue = newBill.GetDynamicValue<DynamicObjectCollection>("Entity", null);
						dynamicValue.Clear();
						// Copied rows are renumbered from 1 within each new bill.
						int newSeq = 1;
						using (IEnumerator<DynamicObject> sourceRowEnumerator = keyValuePair.Value.GetEnumerator())
						{
							while (sourceRowEnumerator.MoveNext())
							{
								DynamicObject sourceEntryRow = sourceRowEnumerator.Current;
								DynamicObject newEntryRow = OrmUtils.Clone(sourceEntryRow, false, true) as DynamicObject;
								long sourceEntryId = sourceEntryRow.GetDynamicValue<long>("Id", 0L);
								newEntryRow.SetDynamicObjectItemValue("Seq", newSeq);
								// SrcPickEntryId records the original row id; it later decides
								// which original rows are removed and which are restored.
								newEntryRow.SetDynamicObjectItemValue("SrcPickEntryId", sourceEntryId);
								dynamicValue.Add(newEntryRow);
								movedEntryRows.Add(sourceEntryRow);
								newSeq++;
							}
						}
						// The clone is given an empty bill number and status "Z" before saving.
						newBill.SetDynamicObjectItemValue("BillNo", string.Empty);
						newBill.SetDynamicObjectItemValue("DocumentStatus", "Z");
						list.Add(newBill);
					}
				}
			}
			long value = this.View.Model.DataObject.GetDynamicValue<long>("StockOrgId_Id", 0L);
			// UpdateStockPoint defaults to "2". With "2", the new bills are saved first and
			// ShowResult then trims and saves the original. Any other value trims and saves the
			// original first and saves the new bills only after that succeeds.
			string systemProfile = MFGServiceHelper.GetSystemProfile<string>(this.Context, value, "STK_StockParameter", "UpdateStockPoint", "2");
			if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(systemProfile) && StringUtils.EqualsIgnoreCase(systemProfile, "2"))
			{
				OperateOption operateOption = OperateOption.Create();
				operateOption.SetVariableValue("IsOverPickValidator", false);
				operateOption.SetVariableValue("IgnoreCheckSalAvailableQty", true);
				IOperationResult operationResult = BusinessDataServiceHelper.Save(this.Context, this.View.BusinessInfo, list.ToArray(), operateOption, "");
				// When no new bill saved, nothing is shown and the original keeps all its rows.
				if (!ListUtils.IsEmpty<DynamicObject>(operationResult.SuccessDataEnity))
				{
					this.ShowResult(operationResult.SuccessDataEnity.ToList<DynamicObject>(), "PRD_PickMtrl", dataEntitys, movedEntryRows);
					return;
				}
			}
			else
			{
				IEnumerable<DynamicObject> enumerable = from data in list
				from entrydata in data.GetDynamicValue<DynamicObjectCollection>("Entity", null)
				select entrydata;
				List<long> srcPickEntryIds = (from s in enumerable
				select s.GetDynamicValue<long>("SrcPickEntryId", 0L)).ToList<long>();
				// When the copies carry no source entry ids, the split stops before anything is
				// saved.
				if (ListUtils.IsEmpty<long>(srcPickEntryIds))
				{
					return;
				}
				// Moved rows are removed from the live entry collection, so the save below writes
				// the original without them.
				foreach (DynamicObject movedRow in movedEntryRows)
				{
					if (srcPickEntryIds.Contains(movedRow.GetDynamicValue<long>("Id", 0L)))
					{
						dataEntitys.Remove(movedRow);
					}
				}
				OperateOption splitSaveOption = OperateOption.Create();
				splitSaveOption.SetVariableValue("IsOverPickValidator", false);
				// Saves the bound data object itself, which now holds only the rows that stay.
				IOperationResult splitSaveResult = BusinessDataServiceHelper.Save(this.Context, this.View.Model.BusinessInfo, this.View.Model.DataObject, splitSaveOption, "");
				if (splitSaveResult.IsSuccess)
				{
					this.View.UpdateView();
					OperateOption newBillsSaveOption = OperateOption.Create();
					newBillsSaveOption.SetVariableValue("IsOverPickValidator", false);
					newBillsSaveOption.SetVariableValue("IgnoreCheckSalAvailableQty", true);
					IOperationResult newBillsSaveResult = BusinessDataServiceHelper.Save(this.Context, this.View.BusinessInfo, list.ToArray(), newBillsSaveOption, "");
					if (newBillsSaveResult.IsSuccess)
					{
						List<DynamicObject> savedBills = newBillsSaveResult.SuccessDataEnity.ToList<DynamicObject>();
						BillShowParameter billShowParameter = new BillShowParameter();
						billShowParameter.ParentPageId = this.View.PageId;
						// One saved bill opens in edit mode, passed through the session under
						// ConverOneResult. Several bills open in the convert-result list under
						// ConvertResults. This matches the opening logic in ShowResult.
						if (savedBills.Count == 1)
						{
							billShowParameter.Status = OperationStatus.EDIT;
							string key = "_ConvertSessionKey";
							string text = "ConverOneResult";
							billShowParameter.CustomParams.Add(key, text);
							this.View.Session[text] = savedBills[0];
							billShowParameter.FormId = "PRD_PickMtrl";
							billShowParameter.PKey = Convert.ToString(savedBills[0].GetDynamicValue<long>("Id", 0L));
						}
						else
						{
							if (savedBills.Count <= 1)
							{
								return;
							}
							billShowParameter.FormId = "BOS_ConvertResultForm";
							string key2 = "ConvertResults";
							this.View.Session[key2] = savedBills.ToArray();
							billShowParameter.CustomParams.Add("_ConvertResultFormId", "PRD_PickMtrl");
						}
						// A UserToken of "bosidetest" opens the form in the default style; any
						// other token opens it in a new main tab.
						if (this.View.Context.UserToken.ToLowerInvariant().Equals("bosidetest"))
						{
							billShowParameter.OpenStyle.ShowType = ShowType.Default;
						}
						else
						{
							billShowParameter.OpenStyle.ShowType = ShowType.MainNewTabPage;
						}
						this.View.ShowForm(billShowParameter);
						return;
					}
					// Reached when the new bills fail to save; the operation result is shown in a
					// batch tips form.
					this.View.ShowOperateResult(newBillsSaveResult.OperateResult, "BOS_BatchTips");
					return;
				}
				else
				{
					// When the trimmed original fails to save, the moved rows are added back to
					// the in-memory entry, at its end, and no new bill is saved.
					foreach (DynamicObject restoredRow in movedEntryRows)
					{
						long restoredRowId = restoredRow.GetDynamicValue<long>("Id", 0L);
						if (srcPickEntryIds.Contains(restoredRowId))
						{
							dataEntitys.Add(restoredRow);
						}
					}
					// When the result carries an interaction context, a failure line built from
					// two localized messages is added before the result is shown.
					AbstractInteractionResult interactionResult = splitSaveResult as AbstractInteractionResult;
					if (interactionResult != null && interactionResult.InteractionContext != null)
					{
						string message = string.Format(ResManager.LoadKDString("分仓领料失败，失败原因：{0}", "015078000028455", SubSystemType.MFG, new object[0]), ResManager.LoadKDString("第一行分录保存无法更新库存，库存不足!", "015078000028456", SubSystemType.MFG, new object[0]));
						splitSaveResult.OperateResult.Add(new OperateResult
						{
							Message = message,
							MessageType = MessageType.Normal,
							SuccessStatus = false
						});
					}
					this.View.ShowOperateResult(splitSaveResult.OperateResult, "BOS_BatchTips");
				}
			}
		}

		/// <summary>
		/// Removes the moved rows from the original and saves it, and only then opens the new
		/// slips. If that save fails, the moved rows are put back and the new slips are deleted.
		/// </summary>
		private void ShowResult(List<DynamicObject> objs, string targetFormId, DynamicObjectCollection pickEntryDatas, List<DynamicObject> removeEntryDatas)
		{
			BillShowParameter billShowParameter = new BillShowParameter();
			billShowParameter.ParentPageId = this.View.PageId;
			// A count of one uses the single-bill edit path; a count of zero falls through to the
			// early return.
			if (objs.Count == 1)
			{
				billShowParameter.Status = OperationStatus.EDIT;
				string key = "_ConvertSessionKey";
				string text = "ConverOneResult";
				billShowParameter.CustomParams.Add(key, text);
				this.View.Session[text] = objs[0];
				billShowParameter.FormId = targetFormId;
				billShowParameter.PKey = Convert.ToString(objs[0].GetDynamicValue<long>("Id", 0L));
			}
			else
			{
				if (objs.Count <= 1)
				{
					return;
				}
				billShowParameter.FormId = "BOS_ConvertResultForm";
				string key2 = "ConvertResults";
				this.View.Session[key2] = objs.ToArray();
				billShowParameter.CustomParams.Add("_ConvertResultFormId", targetFormId);
			}
			if (this.View.Context.UserToken.ToLowerInvariant().Equals("bosidetest"))
			{
				billShowParameter.OpenStyle.ShowType = ShowType.Default;
			}
			else
			{
				billShowParameter.OpenStyle.ShowType = ShowType.MainNewTabPage;
			}
			// If the saved bills carry no source entry ids, the method returns before the original
			// is trimmed or saved and before any form opens.
			IEnumerable<DynamicObject> enumerable = from data in objs
			from entrydata in data.GetDynamicValue<DynamicObjectCollection>("Entity", null)
			select entrydata;
			if (ListUtils.IsEmpty<long>((from s in enumerable
			select s.GetDynamicValue<long>("SrcPickEntryId", 0L)).ToList<long>()))
			{
				return;
			}
			foreach (DynamicObject dynamicObject in removeEntryDatas)
			{
				// Only original rows whose id appears among the copies' SrcPickEntryId values are
				// removed.
				if ((from s in enumerable
				select s.GetDynamicValue<long>("SrcPickEntryId", 0L)).ToList<long>().Contains(dynamicObject.GetDynamicValue<long>("Id", 0L)))
				{
					pickEntryDatas.Remove(dynamicObject);
				}
			}
			OperateOption operateOption = OperateOption.Create();
			operateOption.SetVariableValue("IsOverPickValidator", false);
			IOperationResult operationResult = BusinessDataServiceHelper.Save(this.Context, this.View.Model.BusinessInfo, this.View.Model.DataObject, operateOption, "");
			if (!operationResult.IsSuccess)
			{
				foreach (DynamicObject removedEntry in removeEntryDatas)
				{
					// The Contains check keeps a row that was never removed from being added
					// twice.
					if (!pickEntryDatas.Contains(removedEntry))
					{
						pickEntryDatas.Add(removedEntry);
					}
				}
				// The new bills are deleted by their Id values, so a failed trim leaves neither
				// the copies nor a half-split original.
				BusinessDataServiceHelper.Delete(this.Context, this.View.BusinessInfo, (from o in objs
				select o["Id"]).ToArray<object>(), OperateOption.Create(), "");
				this.View.ShowOperateResult(operationResult.OperateResult, "BOS_BatchTips");
			}
			else
			{
				this.View.ShowForm(billShowParameter);
			}
			// The view is redrawn in both outcomes, so the entry grid shows either the trimmed or
			// the restored rows.
			this.View.UpdateView();
		}

		/// <summary>
		/// Registers a rule on FEntity: whenever FOwnerId changes in a row, SetVMIByOwnerId runs
		/// for that row.
		/// </summary>
		public override void OnInitialize(InitializeEventArgs e)
		{
			this.View.RuleContainer.AddPluginRule("FEntity", RaiseEventType.ValueChanged, new Action<DynamicObject, object>(this.SetVMIByOwnerId), new string[]
			{
				"FOwnerId"
			});
		}

		/// <summary>
		/// Converts a changed actual quantity into stock and secondary quantities using three
		/// rates: unit to stock, unit to secondary and stock to secondary. Fixed (Steady) rates
		/// always apply; Unsteady ones apply only with IsCalStockQty on. With a fixed rate of 12
		/// stock units per unit, an actual quantity of 3 gives 36. Rows marked by QueryStock with
		/// IsMinQty on are first capped by SetActualQty. CalQtyByInv adds the inventory-ratio
		/// updates.
		/// </summary>
		private void UpdateActualQtyQty(DynamicObject dataEntity)
		{
			if (this.isReValue)
			{
				return;
			}
			PickBillView.Entity entity = (PickBillView.Entity)((DynamicObject)dataEntity);
			if (entity.MaterialId_Id == 0L)
			{
				return;
			}
			DynamicObject parameterData = this.View.Model.ParameterData;
			bool calStockQty = false;
			bool minQtyOnForRow = false;
			bool calQtyByInvOn = false;
			if (!ObjectUtils.IsNullOrEmpty(parameterData))
			{
				calStockQty = parameterData.GetDynamicObjectItemValue("IsCalStockQty", false);
				minQtyOnForRow = parameterData.GetDynamicObjectItemValue("IsMinQty", false);
				calQtyByInvOn = parameterData.GetDynamicObjectItemValue("CalQtyByInv", false);
			}
			GetUnitConvertRateArgs getUnitConvertRateArgs = new GetUnitConvertRateArgs();
			getUnitConvertRateArgs.MaterialId = entity.MaterialId_Id;
			getUnitConvertRateArgs.MasterId = entity.MaterialId.MsterID;
			getUnitConvertRateArgs.SourceUnitId = entity.UnitId_Id;
			getUnitConvertRateArgs.DestUnitId = entity.StockUnitId_Id;
			UnitConvert unitConvertRate = UnitConvertServiceHelper.GetUnitConvertRate(this.Context, getUnitConvertRateArgs);
			getUnitConvertRateArgs = new GetUnitConvertRateArgs();
			getUnitConvertRateArgs.MaterialId = entity.MaterialId_Id;
			getUnitConvertRateArgs.MasterId = entity.MaterialId.MsterID;
			getUnitConvertRateArgs.SourceUnitId = entity.UnitId_Id;
			getUnitConvertRateArgs.DestUnitId = entity.SecUnitId_Id;
			UnitConvert unitToSecRate = UnitConvertServiceHelper.GetUnitConvertRate(this.Context, getUnitConvertRateArgs);
			// The row index comes from IndexOf, and index + 1 is used as the Seq key of the query
			// marks.
			int num = this.Model.GetEntityDataObject(this.Model.BillBusinessInfo.GetEntity("FEntity")).IndexOf(dataEntity);
			bool rowQueriedStock = false;
			this.DicIsRowQueryStock.TryGetValue(num + 1, out rowQueriedStock);
			long rowSecUnitId = dataEntity.GetDynamicValue<long>("SecUnitId_Id", 0L);
			string queryStockUpdate = dataEntity.GetDynamicValue<string>("QueryStockUpdate", null);
			getUnitConvertRateArgs = new GetUnitConvertRateArgs();
			getUnitConvertRateArgs.MaterialId = entity.MaterialId_Id;
			getUnitConvertRateArgs.MasterId = entity.MaterialId.MsterID;
			getUnitConvertRateArgs.SourceUnitId = entity.StockUnitId_Id;
			getUnitConvertRateArgs.DestUnitId = entity.SecUnitId_Id;
			UnitConvert stockToSecRate = UnitConvertServiceHelper.GetUnitConvertRate(this.Context, getUnitConvertRateArgs);
			// Capping applies only when IsMinQty is on, the row is marked by QueryStock, its
			// QueryStockUpdate flag is set, and either the row has no secondary unit or the
			// stock-to-secondary rate is fixed.
			if (minQtyOnForRow && rowQueriedStock && queryStockUpdate == "QueryStockUpdate" && (rowSecUnitId == 0L || stockToSecRate.ConvertType == UnitConvert.EnumConvertType.Steady))
			{
				this.SetActualQty(dataEntity, num, "FActualQty");
			}
			// The index is read again after the cap, because SetActualQty may already have written
			// to the row.
			int rowIndexAfterCap = this.Model.GetEntityDataObject(this.Model.BillBusinessInfo.GetEntity("FEntity")).IndexOf(dataEntity);
			// From here until the flag is reset, DataChanged calls caused by these SetValue calls
			// skip conversion.
			this.isReValue = true;
			if (unitConvertRate.ConvertType == UnitConvert.EnumConvertType.Steady)
			{
				this.Model.SetValue("FStockActualQty", unitConvertRate.ConvertQtyEx(entity.ActualQty, ""), rowIndexAfterCap);
			}
			if (unitConvertRate.ConvertType == UnitConvert.EnumConvertType.Unsteady && calStockQty)
			{
				this.Model.SetValue("FStockActualQty", unitConvertRate.ConvertQtyEx(entity.ActualQty, ""), rowIndexAfterCap);
			}
			// For a queried row with a secondary unit and an Unsteady stock-to-secondary rate, the
			// secondary quantity is left as it is. The flag is reset before returning, because
			// otherwise every later quantity edit would be ignored.
			if (minQtyOnForRow && stockToSecRate.ConvertType == UnitConvert.EnumConvertType.Unsteady && rowQueriedStock && queryStockUpdate == "QueryStockUpdate" && rowSecUnitId != 0L)
			{
				this.isReValue = false;
				return;
			}
			if (unitToSecRate.ConvertType == UnitConvert.EnumConvertType.Steady)
			{
				this.Model.SetValue("FSecActualQty", unitToSecRate.ConvertQtyEx(entity.ActualQty, ""), rowIndexAfterCap);
			}
			if (unitToSecRate.ConvertType == UnitConvert.EnumConvertType.Unsteady && calStockQty)
			{
				this.Model.SetValue("FSecActualQty", unitToSecRate.ConvertQtyEx(entity.ActualQty, ""), rowIndexAfterCap);
			}
			// The first call, with stock-to-secondary and unit-to-secondary rates, can rewrite
			// both the stock and the secondary quantity from inventory. The second call, with
			// unit-to-stock and unit-to-secondary rates, rewrites only the secondary quantity,
			// from the base stock quantity.
			if (calQtyByInvOn)
			{
				this.UpdateSQtyByInv(dataEntity, stockToSecRate, unitToSecRate, true);
				this.UpdateSQtyByInv(dataEntity, unitConvertRate, unitToSecRate);
			}
			this.isReValue = false;
		}

		/// <summary>
		/// Converts a changed stock quantity to the actual and secondary quantities. The actual
		/// quantity is set only through a fixed rate. The secondary quantity is first set from the
		/// stock quantity, through a fixed rate, or an Unsteady one with IsCalStockQty on. If the
		/// unit-to-secondary rate is fixed, it is then set again from the row's ActualQty, and that
		/// later write wins.
		/// </summary>
		private void UpdateStockActualQtyQty(DynamicObject dataEntity)
		{
			if (this.isReValue)
			{
				return;
			}
			PickBillView.Entity entity = (PickBillView.Entity)((DynamicObject)dataEntity);
			if (entity.MaterialId_Id == 0L)
			{
				return;
			}
			DynamicObject parameterData = this.View.Model.ParameterData;
			bool calStockQtyOn = false;
			bool calQtyByInvForSec = false;
			if (!ObjectUtils.IsNullOrEmpty(parameterData))
			{
				calStockQtyOn = parameterData.GetDynamicObjectItemValue("IsCalStockQty", false);
				calQtyByInvForSec = parameterData.GetDynamicObjectItemValue("CalQtyByInv", false);
			}
			GetUnitConvertRateArgs getUnitConvertRateArgs = new GetUnitConvertRateArgs();
			getUnitConvertRateArgs.MaterialId = entity.MaterialId_Id;
			getUnitConvertRateArgs.MasterId = entity.MaterialId.MsterID;
			getUnitConvertRateArgs.SourceUnitId = entity.StockUnitId_Id;
			getUnitConvertRateArgs.DestUnitId = entity.UnitId_Id;
			UnitConvert unitConvertRate = UnitConvertServiceHelper.GetUnitConvertRate(this.Context, getUnitConvertRateArgs);
			getUnitConvertRateArgs = new GetUnitConvertRateArgs();
			getUnitConvertRateArgs.MaterialId = entity.MaterialId_Id;
			getUnitConvertRateArgs.MasterId = entity.MaterialId.MsterID;
			getUnitConvertRateArgs.SourceUnitId = entity.StockUnitId_Id;
			getUnitConvertRateArgs.DestUnitId = entity.SecUnitId_Id;
			UnitConvert stockToSecConvert = UnitConvertServiceHelper.GetUnitConvertRate(this.Context, getUnitConvertRateArgs);
			int num = this.Model.GetEntityDataObject(this.Model.BillBusinessInfo.GetEntity("FEntity")).IndexOf(dataEntity);
			getUnitConvertRateArgs = new GetUnitConvertRateArgs();
			getUnitConvertRateArgs.MaterialId = entity.MaterialId_Id;
			getUnitConvertRateArgs.MasterId = entity.MaterialId.MsterID;
			getUnitConvertRateArgs.SourceUnitId = entity.UnitId_Id;
			getUnitConvertRateArgs.DestUnitId = entity.SecUnitId_Id;
			UnitConvert unitToSecConvert = UnitConvertServiceHelper.GetUnitConvertRate(this.Context, getUnitConvertRateArgs);
			this.isReValue = true;
			UnitConvert.EnumConvertType convertType = unitConvertRate.ConvertType;
			if (convertType == UnitConvert.EnumConvertType.Steady)
			{
				this.Model.SetValue("FActualQty", unitConvertRate.ConvertQtyEx(entity.StockActualQty, ""), num);
			}
			if (stockToSecConvert.ConvertType == UnitConvert.EnumConvertType.Unsteady && calStockQtyOn)
			{
				this.Model.SetValue("FSecActualQty", stockToSecConvert.ConvertQtyEx(entity.StockActualQty, ""), num);
			}
			if (stockToSecConvert.ConvertType == UnitConvert.EnumConvertType.Steady)
			{
				this.Model.SetValue("FSecActualQty", stockToSecConvert.ConvertQtyEx(entity.StockActualQty, ""), num);
			}
			if (unitToSecConvert.ConvertType == UnitConvert.EnumConvertType.Steady)
			{
				this.Model.SetValue("FSecActualQty", unitToSecConvert.ConvertQtyEx(entity.ActualQty, ""), num);
			}
			// With isUpdateActual false, only the secondary quantity is recalculated from the
			// inventory ratio; the stock quantity just edited is kept.
			if (calQtyByInvForSec)
			{
				this.UpdateSQtyByInv(dataEntity, stockToSecConvert, unitToSecConvert, false);
			}
			this.isReValue = false;
		}

		/// <summary>
		/// For a row marked by QueryStock with IsMinQty on and the QueryStockUpdate flag set, the
		/// change is only capped through SetActualQty and nothing is converted. Otherwise the
		/// secondary quantity is converted to the actual and stock quantities through fixed rates
		/// only; an Unsteady rate leaves that field unchanged.
		/// </summary>
		private void UpdateSecActualQtyQty(DynamicObject dataEntity)
		{
			if (this.isReValue)
			{
				return;
			}
			DynamicObject parameterData = this.View.Model.ParameterData;
			bool minQtyParam = false;
			if (!ObjectUtils.IsNullOrEmpty(parameterData))
			{
				minQtyParam = parameterData.GetDynamicObjectItemValue("IsMinQty", false);
			}
			int num = this.Model.GetEntityDataObject(this.Model.BillBusinessInfo.GetEntity("FEntity")).IndexOf(dataEntity);
			bool secRowQueriedStock = false;
			this.DicIsRowQueryStock.TryGetValue(num + 1, out secRowQueriedStock);
			string dynamicValue = dataEntity.GetDynamicValue<string>("QueryStockUpdate", null);
			if (minQtyParam && secRowQueriedStock && dynamicValue == "QueryStockUpdate")
			{
				this.SetActualQty(dataEntity, num, "FSecActualQty");
				// SetActualQty may leave isReValue set, so it is cleared here before returning.
				this.isReValue = false;
				return;
			}
			PickBillView.Entity entity = (PickBillView.Entity)((DynamicObject)dataEntity);
			if (entity.MaterialId_Id == 0L)
			{
				return;
			}
			GetUnitConvertRateArgs getUnitConvertRateArgs = new GetUnitConvertRateArgs();
			getUnitConvertRateArgs.MaterialId = entity.MaterialId_Id;
			getUnitConvertRateArgs.MasterId = entity.MaterialId.MsterID;
			getUnitConvertRateArgs.SourceUnitId = entity.SecUnitId_Id;
			getUnitConvertRateArgs.DestUnitId = entity.UnitId_Id;
			UnitConvert unitConvertRate = UnitConvertServiceHelper.GetUnitConvertRate(this.Context, getUnitConvertRateArgs);
			getUnitConvertRateArgs = new GetUnitConvertRateArgs();
			getUnitConvertRateArgs.MaterialId = entity.MaterialId_Id;
			getUnitConvertRateArgs.MasterId = entity.MaterialId.MsterID;
			getUnitConvertRateArgs.SourceUnitId = entity.SecUnitId_Id;
			getUnitConvertRateArgs.DestUnitId = entity.StockUnitId_Id;
			UnitConvert secToStockRate = UnitConvertServiceHelper.GetUnitConvertRate(this.Context, getUnitConvertRateArgs);
			int secRowIndex = this.Model.GetEntityDataObject(this.Model.BillBusinessInfo.GetEntity("FEntity")).IndexOf(dataEntity);
			this.isReValue = true;
			if (unitConvertRate.ConvertType == UnitConvert.EnumConvertType.Steady)
			{
				this.Model.SetValue("FActualQty", unitConvertRate.ConvertQtyEx(entity.SecActualQty, ""), secRowIndex);
			}
			if (secToStockRate.ConvertType == UnitConvert.EnumConvertType.Steady)
			{
				this.Model.SetValue("FStockActualQty", secToStockRate.ConvertQtyEx(entity.SecActualQty, ""), secRowIndex);
			}
			this.isReValue = false;
		}

		/// <summary>
		/// Continues only when the row has a secondary unit, the first rate is not Steady and the
		/// second is not Unsteady; then it updates from inventory without the secondary-only mode.
		/// </summary>
		private void UpdateSQtyByInv(DynamicObject dataEntity, UnitConvert convertRateSC, UnitConvert convertRateBC, bool isUpdateActual)
		{
			long dynamicValue = dataEntity.GetDynamicValue<long>("SecUnitId_Id", 0L);
			if (dynamicValue == 0L)
			{
				return;
			}
			if (convertRateSC.ConvertType == UnitConvert.EnumConvertType.Steady)
			{
				return;
			}
			if (convertRateBC.ConvertType == UnitConvert.EnumConvertType.Unsteady)
			{
				return;
			}
			this.SetSQtyByInv(dataEntity, convertRateBC, isUpdateActual, false);
		}

		/// <summary>
		/// Continues only when the row has a secondary unit, the first rate is not Unsteady and the
		/// second is not Steady; it then runs SetSQtyByInv in secondary-only mode.
		/// </summary>
		private void UpdateSQtyByInv(DynamicObject dataEntity, UnitConvert convertRateBS, UnitConvert convertRateBC)
		{
			long dynamicValue = dataEntity.GetDynamicValue<long>("SecUnitId_Id", 0L);
			if (dynamicValue == 0L)
			{
				return;
			}
			if (convertRateBS.ConvertType == UnitConvert.EnumConvertType.Unsteady)
			{
				return;
			}
			if (convertRateBC.ConvertType == UnitConvert.EnumConvertType.Steady)
			{
				return;
			}
			this.SetSQtyByInv(dataEntity, convertRateBC, false, true);
		}

		/// <summary>
		/// Loads inventory for the stock org and the row's material, then keeps the records that
		/// match the row on BOM master, aux property, MTO, lot, stock, location, owner, keeper and
		/// stock status. Production and expiry dates narrow the match only when set. The matched
		/// base and secondary totals give the proportion used to set quantities. In secondary-only
		/// mode, 25 base stock with 100 base to 40 secondary in inventory gives 10.
		/// </summary>
		private void SetSQtyByInv(DynamicObject dataEntity, UnitConvert convertRateBC, bool isUpdateActual, bool isUpdateSec)
		{
			long value = MFGBillUtil.GetValue<long>(this.View.Model, "FStockOrgId", -1, 0L, null);
			List<long> list = new List<long>();
			long dynamicValue = dataEntity.GetDynamicValue<long>("MaterialId_Id", 0L);
			list.Add(dynamicValue);
			PickMtrlInventoryRefreashOption pickMtrlInventoryRefreashOption = new PickMtrlInventoryRefreashOption
			{
				stockOrgId = value,
				materialId = list
			};
			DynamicObjectCollection invDatas = PickMtrlServiceHelper.GetInvDatas(this.Context, pickMtrlInventoryRefreashOption);
			if (ListUtils.IsEmpty<DynamicObject>(invDatas))
			{
				return;
			}
			long materialId = dataEntity.GetDynamicValue<long>("MaterialId_Id", 0L);
			// The row's BOM is compared through its master id with the inventory BomId_Id.
			long bomId = dataEntity.GetDynamicValue<DynamicObject>("BomId", null).GetDynamicValue<long>("msterID", 0L);
			long auxPropId = dataEntity.GetDynamicValue<long>("AuxPropId_Id", 0L);
			string mtoNo = dataEntity.GetDynamicValue<string>("MTONO", "").Trim();
			// MTO and lot text are trimmed on both sides, and a null lot counts as empty, so
			// surrounding spaces do not stop a match.
			string lotText = (dataEntity.GetDynamicValue<string>("Lot_Text", null) ?? "").Trim();
			long stockId = dataEntity.GetDynamicValue<long>("StockId_Id", 0L);
			long stockLocId = dataEntity.GetDynamicValue<long>("StockLocId_Id", 0L);
			long ownerId = dataEntity.GetDynamicValue<long>("OwnerId_Id", 0L);
			string ownerTypeId = dataEntity.GetDynamicValue<string>("OwnerTypeId", null);
			string keeperTypeId = dataEntity.GetDynamicValue<string>("KeeperTypeId", null);
			long keeperId = dataEntity.GetDynamicValue<long>("KeeperId_Id", 0L);
			long stockStatusId = dataEntity.GetDynamicObjectItemValue("StockStatusId_Id", 0L);
			DateTime produceDate = dataEntity.GetDynamicObjectItemValue("ProduceDate", default(DateTime));
			DateTime expireDate = dataEntity.GetDynamicObjectItemValue("ExpiryDate", default(DateTime));
			List<DynamicObject> matchedInvDatas = (from w in invDatas
			where w.GetDynamicValue<long>("MaterialId_Id", 0L) == materialId && w.GetDynamicValue<long>("BomId_Id", 0L) == bomId && w.GetDynamicValue<long>("AuxpropId_Id", 0L) == auxPropId && w.GetDynamicValue<string>("MtoNo", "").Trim() == mtoNo && w.GetDynamicValue<string>("Lot_Text", "").Trim() == lotText && w.GetDynamicValue<long>("InvStockId_Id", 0L) == stockId && w.GetDynamicValue<long>("StocklocId_Id", 0L) == stockLocId && w.GetDynamicValue<long>("OwnerId_Id", 0L) == ownerId && w.GetDynamicValue<string>("OwnertypeId", null) == ownerTypeId && w.GetDynamicValue<long>("KeeperId_Id", 0L) == keeperId && w.GetDynamicValue<string>("KeeperTypeId", null) == keeperTypeId && w.GetDynamicValue<long>("StockStatusId_Id", 0L) == stockStatusId
			select w).ToList<DynamicObject>();
			// DateTime.MinValue and MaxValue count as no date, so such a row is not filtered by
			// date.
			if (!ListUtils.IsEmpty<DynamicObject>(matchedInvDatas) && produceDate != DateTime.MinValue && produceDate != DateTime.MaxValue)
			{
				matchedInvDatas = matchedInvDatas.Where((DynamicObject w) => w.GetDynamicValue<DateTime>("ProduceDate", default(DateTime)) == produceDate).ToList<DynamicObject>();
			}
			if (!ListUtils.IsEmpty<DynamicObject>(matchedInvDatas) && expireDate != DateTime.MinValue && expireDate != DateTime.MaxValue)
			{
				matchedInvDatas = matchedInvDatas.Where((DynamicObject w) => w.GetDynamicObjectItemValue("ExpiryDate", default(DateTime)) == expireDate).ToList<DynamicObject>();
			}
			if (ListUtils.IsEmpty<DynamicObject>(matchedInvDatas))
			{
				return;
			}
			decimal d = matchedInvDatas.Sum((DynamicObject s) => s.GetDynamicValue<decimal>("BaseStockQty", default(decimal)));
			decimal matchedSecQty = matchedInvDatas.Sum((DynamicObject s) => s.GetDynamicValue<decimal>("SECQTY", default(decimal)));
			// Both totals must be non-zero, because each one serves as a divisor below.
			if (d == 0m || matchedSecQty == 0m)
			{
				return;
			}
			decimal entryActualQty = dataEntity.GetDynamicValue<decimal>("ActualQty", default(decimal));
			dataEntity.GetDynamicValue<decimal>("BaseActualQty", default(decimal));
			int num = this.Model.GetEntityDataObject(this.Model.BillBusinessInfo.GetEntity("FEntity")).IndexOf(dataEntity);
			PickBillView.Entity entity = (PickBillView.Entity)((DynamicObject)dataEntity);
			GetUnitConvertRateArgs getUnitConvertRateArgs = new GetUnitConvertRateArgs();
			// Converts the row's actual quantity through the rate the caller passed as
			// convertRateBC.
			decimal convertedActualQty = convertRateBC.ConvertQtyEx(entryActualQty, "");
			if (!isUpdateSec)
			{
				if (isUpdateActual)
				{
					// Derives the base quantity from inventory's base-to-secondary proportion.
					// Example: inventory holds 100 base and 40 secondary and the row is 8
					// secondary, so 100*8/40 gives 20 base. A zero matched total returns earlier.
					decimal baseQtyByRatio = d * convertedActualQty / matchedSecQty;
					getUnitConvertRateArgs.MaterialId = entity.MaterialId_Id;
					getUnitConvertRateArgs.MasterId = entity.MaterialId.MsterID;
					getUnitConvertRateArgs.SourceUnitId = entity.BaseUnitId_Id;
					getUnitConvertRateArgs.DestUnitId = entity.StockUnitId_Id;
					UnitConvert unitConvertRate = UnitConvertServiceHelper.GetUnitConvertRate(this.Context, getUnitConvertRateArgs);
					this.Model.SetValue("FStockActualQty", unitConvertRate.ConvertQtyEx(baseQtyByRatio, ""), num);
				}
				// scaledBaseQty scales to base and rescaledSecQty scales back again, so it comes out
				// equal to convertedActualQty apart from rounding. It divides by both totals, which are
				// checked above.
				decimal scaledBaseQty = convertedActualQty * d / matchedSecQty;
				decimal rescaledSecQty = scaledBaseQty * matchedSecQty / d;
				this.Model.SetValue("FSecActualQty", rescaledSecQty, num);
			}
			if (isUpdateSec)
			{
				// Secondary-only mode scales the row's BaseStockActualQty by the inventory
				// secondary-to-base proportion.
				decimal baseStockActualQty = dataEntity.GetDynamicValue<decimal>("BaseStockActualQty", default(decimal));
				decimal secQtyByRatio = baseStockActualQty * matchedSecQty / d;
				this.Model.SetValue("FSecActualQty", secQtyByRatio, num);
			}
		}

		/// <summary>
		/// Tell the base which fields hold the owner type, owner, VMI flag and entry, for its owner
		/// filters and its VMI rule.
		/// </summary>
		protected override string GetOwnTypeFieldKey()
		{
			return "FOwnerTypeId";
		}

		protected override string GetOwnIdFieldKey()
		{
			return "FOwnerId";
		}

		protected override string GetVMIFieldKey()
		{
			return "FEntryVmiBusiness";
		}

		protected override string GetEntityFieldKey()
		{
			return "FEntity";
		}

		/// <summary>
		/// Caps a row's actual quantity at the applied quantity minus the actual quantities of the
		/// other queried rows on the same PPBOM entry. Example: AppQty 100 and a sibling at 70
		/// leave 30, so an actual of 50 becomes 30. Nothing changes when the remainder already
		/// covers the row or the row was not typed by hand after the query. A negative remainder
		/// becomes 0. isReValue is left set; callers reset it.
		/// </summary>
		private void SetActualQty(DynamicObject dataEntity, int eRow, string fieldKey)
		{
			decimal appQty = dataEntity.GetDynamicValue<decimal>("AppQty", default(decimal));
			decimal actualQty = dataEntity.GetDynamicValue<decimal>("ActualQty", default(decimal));
			decimal stockActualQty = dataEntity.GetDynamicValue<decimal>("StockActualQty", default(decimal));
			decimal secActualQty = dataEntity.GetDynamicValue<decimal>("SecActualQty", default(decimal));
			long ppBomEntryId = dataEntity.GetDynamicValue<long>("PPBomEntryId", 0L);
			DynamicObjectCollection entityDataObject = this.View.Model.GetEntityDataObject(this.View.Model.BillBusinessInfo.GetEntity("FEntity"));
			List<DynamicObject> list = (from w in entityDataObject
			where w.GetDynamicValue<long>("PPBomEntryId", 0L) == ppBomEntryId
			select w).ToList<DynamicObject>();
			// Siblings count only when their Seq is in DicIsRowQueryStock; the row itself is
			// excluded.
			decimal d = list.Where((DynamicObject w) => w != dataEntity && this.DicIsRowQueryStock.Keys.Contains(w.GetDynamicValue<int>("Seq", 0))).Sum((DynamicObject s) => s.GetDynamicValue<decimal>("ActualQty", default(decimal)));
			decimal num = appQty - d;
			bool actualFilled = false;
			this.DicIsActualFill.TryGetValue(eRow + 1, out actualFilled);
			if (num >= actualQty)
			{
				return;
			}
			if (!actualFilled)
			{
				return;
			}
			this.isReValue = true;
			decimal nonNegativeQty = (num <= 0m) ? 0m : num;
			if (fieldKey == "FActualQty")
			{
				// For FActualQty the value and its base quantity are written straight into the row
				// object and only those two cells are redrawn, so no change event runs for them.
				dataEntity.SetDynamicObjectItemValue("ActualQty", nonNegativeQty);
				PickBillView.Entity entity = (PickBillView.Entity)((DynamicObject)dataEntity);
				GetUnitConvertRateArgs getUnitConvertRateArgs = new GetUnitConvertRateArgs();
				getUnitConvertRateArgs.MaterialId = entity.MaterialId_Id;
				getUnitConvertRateArgs.MasterId = entity.MaterialId.MsterID;
				getUnitConvertRateArgs.SourceUnitId = entity.UnitId_Id;
				getUnitConvertRateArgs.DestUnitId = entity.BaseUnitId_Id;
				UnitConvert unitConvertRate = UnitConvertServiceHelper.GetUnitConvertRate(this.Context, getUnitConvertRateArgs);
				dataEntity.SetDynamicObjectItemValue("BaseActualQty", unitConvertRate.ConvertQtyEx(nonNegativeQty, ""));
				this.View.UpdateView("FActualQty", eRow);
				this.View.UpdateView("FBaseActualQty", eRow);
			}
			else
			{
				// For the other fields SetValue is used; isReValue is already set, so the
				// resulting DataChanged does not convert again.
				this.Model.SetValue("FActualQty", nonNegativeQty, eRow);
			}
			if (fieldKey == "FSecActualQty")
			{
				// The stock quantity is scaled by the same factor as the actual quantity: with an
				// old actual of 50, a stock of 500 and a cap of 30, it becomes 300.
				this.Model.SetValue("FStockActualQty", nonNegativeQty * stockActualQty / actualQty, eRow);
				GetUnitConvertRateArgs stockToSecArgs = new GetUnitConvertRateArgs();
				PickBillView.Entity rowEntity = (PickBillView.Entity)((DynamicObject)dataEntity);
				stockToSecArgs.MaterialId = rowEntity.MaterialId_Id;
				stockToSecArgs.MasterId = rowEntity.MaterialId.MsterID;
				stockToSecArgs.SourceUnitId = rowEntity.StockUnitId_Id;
				stockToSecArgs.DestUnitId = rowEntity.SecUnitId_Id;
				UnitConvert stockToSecUnitConvert = UnitConvertServiceHelper.GetUnitConvertRate(this.Context, stockToSecArgs);
				if (stockToSecUnitConvert.ConvertType == UnitConvert.EnumConvertType.Steady)
				{
					// With a fixed stock-to-secondary rate, the secondary quantity is first taken
					// from the stock quantity through that rate, then scaled.
					secActualQty = stockToSecUnitConvert.ConvertQtyEx(stockActualQty, "");
				}
				// The secondary quantity is scaled by the ratio of the capped actual to the old
				// actual.
				dataEntity.SetDynamicObjectItemValue("SecActualQty", nonNegativeQty * secActualQty / actualQty);
				this.View.UpdateView("FSecActualQty", eRow);
			}
		}

		/// <summary>
		/// These three overrides give the base the material field and the dependent field that
		/// govern locking of the FMtoNo field.
		/// </summary>
		protected override string LockMtoNoField_MaterialFieldKey
		{
			get
			{
				return "FMaterialId";
			}
		}

		protected override string[] LockMtoNoField_FieldList
		{
			get
			{
				return new string[]
				{
					"FMtoNo"
				};
			}
		}

		protected override string[] LockMtoNoField_DependencyFields
		{
			get
			{
				return new string[]
				{
					"FMaterialId"
				};
			}
		}

		/// <summary>
		/// FAuxPropId is the flex field the base treats for its source-lock-by-affect-plan
		/// handling.
		/// </summary>
		protected override List<string> SrcLockField_ByAffectPlan_FlexField
		{
			get
			{
				return new List<string>
				{
					"FAuxPropId"
				};
			}
		}

		/// <summary>
		/// PPBOM entry ids of the rows selected at the last QueryStock with IsMinQty on. It is
		/// cleared there and in DataUpdateEnd, and read in BeforeUpdateValue.
		/// </summary>
		private Dictionary<long, bool> DicIsSrcPPBOMQueryStock = new Dictionary<long, bool>();

		/// <summary>
		/// Seq values of rows marked as queried, by QueryStock or by BeforeUpdateValue. It decides
		/// which rows are capped and which siblings count in SetActualQty.
		/// </summary>
		private Dictionary<int, bool> DicIsRowQueryStock = new Dictionary<int, bool>();

		/// <summary>
		/// Seq values of queried rows whose actual quantity the user typed in; SetActualQty caps
		/// only these rows.
		/// </summary>
		private Dictionary<int, bool> DicIsActualFill = new Dictionary<int, bool>();

		/// <summary>
		/// When set, the next row click redraws that row's lot cell and clears the flag.
		/// </summary>
		private bool isQueryStock;

		/// <summary>
		/// Set while this plug-in writes converted quantities, so the three conversion methods and
		/// BeforeUpdateValue ignore the change events caused by those writes.
		/// </summary>
		private bool isReValue;

		/// <summary>
		/// Aux property id stored before a flex selection and updated after a BOM check, used to
		/// detect a real change.
		/// </summary>
		private long lastAuxpropId;
	}
}
