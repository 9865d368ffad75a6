/*
 * Handles new, copied and loaded production order bills in the form plug-in. It fills header
 * defaults such as bill type, planner and material-issue flag, and resolves the entrusted
 * organisation through a per-plug-in cache. In the tree entry, main rows and their co-product rows
 * are linked by RowId and ParentRowId, and copy events rebuild those links. When rows are pushed
 * to material or transfer bills, the selected order rows are replaced by the matching PPBOM entry
 * rows. The isOnInitialize flag ties AfterCreateNewData and AfterCreateModelData together, so
 * their one-time defaults run only on the first new bill not opened from a list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.Bill.PlugIn.Args;
using Kingdee.BOS.Core.BusinessFlow;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.BD.ServiceHelper;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.ServiceHelper.PRD;
using static IxbeNo.Core.MFG.EnumConst.Enums;
using static IxbeNo.MFG.Common.BusinessEntity.PRD.MoBillView;

namespace IxbeNo.MFG.PRD.Business.PlugIn.Bill
{
	public partial class MOBillEdit : BaseControlEdit
	{
		/// <summary>
		/// Runs when a row's entrust flag changes. If the flag is set and the header has no
		/// entrusted organisation yet, it takes the first organisation linked to the production
		/// organisation by business relationship. Lookups are cached per production organisation,
		/// including empty results, so each organisation is queried once.
		/// </summary>
		private void SetEnTrustOrgIdWhenIsEntrustChanged(DynamicObject dataEntity, object row)
		{
			if ((bool)((dynamic)row).FIsEnTrust)
			{
				long value = OtherExtend.ConvertTo<long>(base.Model.DataObject["PrdOrgId_Id"], 0L);
				object[] array;
				long headEnTrustOrgId = MFGBillUtil.GetValue<long>(base.View.Model, "FEnTrustOrgId", 0, 0L, null);
				if (headEnTrustOrgId == 0L)
				{
					if (!_bizRelationCache.TryGetValue(value, out array))
					{
						array = OrganizationServiceHelper.GetOrgByBizRelationship(base.Context, value, 109L);
						_bizRelationCache.Add(value, array);
					}
					if (array != null && array.Length != 0)
					{
						Model.SetValue("FEnTrustOrgId", array.FirstOrDefault());
					}
				}
			}
			else
			{
				// An unticked flag always clears the header organisation, even if the user had
				// chosen it by hand.
				Model.SetValue("FEntrustOrgId", null);//清空受托单位
			}
		}

		private bool IsEnTrust()
		{
			// A missing or unconvertible value is treated as not entrusted.
			bool @bool = base.Model.DataObject["IsEntrust"].ConvertTo<bool>(false);
			return @bool;
		}

		/// <summary>
		/// Resets a tree row's stock and location to the material's default for its stock-in
		/// organisation, or to 0 when there is none.
		/// </summary>
		private void ReSetStockAndLoc(DynamicObject dataEntity, object row)
		{
			DynamicObject value = null;
			TreeEntity treeEntity = (TreeEntity)dataEntity;
			// The cache key joins both ids, e.g. org 100 and material 2001 give "100_2001".
			string key = $"{treeEntity.StockInOrgId_Id}_{treeEntity.MaterialId_Id}";
			if (!_stockAndLocCache.TryGetValue(key, out value))
			{
				value = MaterialServiceHelper.GetDefaultMaterialStock(base.Context, treeEntity.StockInOrgId_Id, treeEntity.MaterialId_Id);
			}
			if (value == null)
			{
				// The row index is found by searching the tree entry collection for the passed
				// data entity, so that entity must be one of its rows.
				base.View.Model.SetValue("FStockId", 0, Model.GetEntityDataObject(Model.BillBusinessInfo.GetEntity("FTreeEntity")).IndexOf(dataEntity));
				base.View.Model.SetValue("FStockLocId", 0, Model.GetEntityDataObject(Model.BillBusinessInfo.GetEntity("FTreeEntity")).IndexOf(dataEntity));
			}
			else
			{
				base.View.Model.SetValue("FStockId", value.GetDynamicObjectItemValue<long>("STOCKID", 0L), Model.GetEntityDataObject(Model.BillBusinessInfo.GetEntity("FTreeEntity")).IndexOf(dataEntity));
				base.View.Model.SetValue("FStockLocId", value.GetDynamicObjectItemValue<long>("STOCKPLACEID", 0L), Model.GetEntityDataObject(Model.BillBusinessInfo.GetEntity("FTreeEntity")).IndexOf(dataEntity));
			}
		}

		public override void AfterLoadData(EventArgs e)
		{
			base.AfterLoadData(e);
			List<string> list = new List<string>();
			list.Add("FProductType");
			EntryGrid control = base.View.GetControl<EntryGrid>("FTreeEntity");
			// FProductType is passed as the simplified column for the tree entry grid.
			control.SetSimplizationColumns(list);
			GetBillType();
		}

		public override void AfterCreateNewData(EventArgs e)
		{
			base.AfterCreateNewData(e);
			GetBillType();
			// Each new bill starts with an empty split-row group list.
			splitRowGroup = new List<int>();
			// Only the first new bill of an opened form counts, and only when it was not created
			// from a list.
			if (base.View.OpenParameter.Status==OperationStatus.ADDNEW && isOnInitialize && (base.View.OpenParameter.CreateFrom!= CreateFrom.List))
			{
				List<DynamicObject> dataEntitys = new List<DynamicObject>
				{
					base.View.Model.DataObject
				};
				MOServiceHelper.UpdateNoStockInQty(base.Context, dataEntitys);
			}
		}

		/// <summary>
		/// For new bills, it applies the default bill type once, then derives the planner and the
		/// issue-material flag.
		/// </summary>
		public override void AfterCreateModelData(EventArgs e)
		{
			base.AfterCreateModelData(e);
			if (base.View.OpenParameter.Status==OperationStatus.ADDNEW)
			{
				if (base.View.OpenParameter.CreateFrom!=CreateFrom.List && isOnInitialize)
				{
					// The flag is cleared here, so later new bills in the same form keep the bill
					// type the user has.
					SetDefaultBillTypeByParam();
					isOnInitialize = false;
				}
				long value = MFGBillUtil.GetValue<long>(base.View.Model, "FPrdOrgId");
				// The planner is the current user's operator of type "JHY" in the production
				// organisation; the bill type must be read after that so the parameters match any
				// default type just applied.
				long userOperatorId = MFGCommonUtil.GetUserOperatorId(base.Context, base.Context.UserId, value, "JHY");
				base.View.Model.SetValue("FPlannerID", userOperatorId);
				string newBillTypeId = MFGBillUtil.GetValue<string>(base.View.Model, "FBillType");
				DynamicObject newBillTypePara = BusinessDataServiceHelper.LoadBillTypePara(base.Context, "MoBillTypeParaSetting", newBillTypeId);
				// IssueMtrl falls back to false when the bill type parameters do not define it.
				bool dynamicValue = newBillTypePara.GetDynamicValue("IssueMtrl", defValue: false);
				base.View.Model.SetValue("FIssueMtrl", dynamicValue);
			}
		}

		public override void OnTargetBillChanged(TargetBillChangedEventArgs e)
		{
			base.OnTargetBillChanged(e);
			// Only non-cancel pushes to the pick, feed and return material bills, the direct
			// transfer and the return-material QC application are redirected.
			if (e.ConvertOperation != FormOperationEnum.Cancel && (e.TargetFormId.EqualsIgnoreCase("PRD_PickMtrl") || e.TargetFormId.EqualsIgnoreCase("PRD_FeedMtrl") || e.TargetFormId.EqualsIgnoreCase("PRD_ReturnMtrl") || e.TargetFormId == "STK_TransferDirect" || e.TargetFormId.EqualsIgnoreCase("QM_ReturnMtrAppQc")))
			{
				List<long> keyList = null;
				bool selectRowsKeyList = base.GetSelectRowsKeyList(e.SelectedRows, out keyList);
				List<long> pPBOMEntryIdesByMOEntryID = PPBOGaldeRoHelper.GetPPBOMEntryIdesByMOEntryID(base.Context, keyList, selectRowsKeyList);
				// With no matching PPBOM entries, the original order rows stay selected.
				if (pPBOMEntryIdesByMOEntryID.Count <= 0)
				{
					return;
				}
				DynamicObjectCollection pPBomEntityForSort = PPBOGaldeRoHelper.GetPPBomEntityForSort(base.Context, pPBOMEntryIdesByMOEntryID);
				// The rows are ordered by order id, order entry id and sequence. Ids are compared
				// as strings, so the conversion receives PPBOM rows grouped per order entry in BOM
				// sequence.
				List<DynamicObject> sortedRows = pPBomEntityForSort.OrderBy((DynamicObject o) => o.GetDynamicValue<string>("FMOID", null)).ThenBy((DynamicObject o) => o.GetDynamicValue<string>("FMOENTRYID", null))
					.ThenBy((DynamicObject o) => o.GetDynamicValue("FSEQ", 0))
					.ToList();
				List<ListSelectedRow> selectedRows = new List<ListSelectedRow>();
				foreach (DynamicObject item in sortedRows)
				{
					// Each new selection points at a PPBOM bill and entry row; FEntity is the
					// PPBOM entry holding them.
					selectedRows.Add(new ListSelectedRow(item.GetDynamicValue<string>("FID", null), item.GetDynamicValue<string>("FENTRYID", null), 0, "PRD_PPBOM")
					{
						EntryEntityKey = "FEntity"
					});
				}
				e.SelectedRows = selectedRows.ToArray();
			}
		}

		/// <summary>
		/// Applies the bill type flagged default and not hidden in the form parameters, unless the
		/// system parameter CloseBillType is on. With isUpdate the change goes through normal value
		/// setting and also sets the business flow. Otherwise it is made inside
		/// BeginIniti/EndIniti, in initialising mode.
		/// </summary>
		private void SetDefaultBillTypeByParam(bool isUpdate = true)
		{
			bool isClose = Convert.ToBoolean(SystemParameterServiceHelper.GetParamter(base.Context, 0L, 0L, "MFG_ProducutonParameter", "CloseBillType"));
			if (isClose)
			{
				return;
			}
			DynamicObjectCollection dynamicObjectItemValue = base.View.Model.ParameterData.GetDynamicObjectItemValue<DynamicObjectCollection>("BillTypeEntity", null);
			if (dynamicObjectItemValue.IsNullOrEmptyOrWhiteSpace())
			{
				return;
			}
			// When several types are flagged default, the first visible one wins.
			DynamicObject dynamicObject = dynamicObjectItemValue.Where((DynamicObject item) => Convert.ToBoolean(item["ISDEFAULT"]) && !Convert.ToBoolean(item["ISHIDDEN"])).FirstOrDefault();
			if (dynamicObject == null)
			{
				return;
			}
			string text = dynamicObject["BILLTYPEID"].ToString();
			if (isUpdate)
			{
				// A bill type passed in by the caller is kept when the bill is being opened.
				if (!string.IsNullOrWhiteSpace(base.View.OpenParameter.DefaultBillTypeId) && this.isOpenBill)
				{
					return;
				}
				base.View.Model.SetValue("FBillType", text);
				// The first business flow registered for PRD_MO with this bill type is written to
				// header row 0; FirstOrDefault yields null when none exists.
				string value = BusinessFlowServiceHelper.GetBusinessFlow(base.Context, "PRD_MO", text).FirstOrDefault();
				base.View.Model.SetValue("FBFLowId", value, 0);
			}
			else
			{
				base.View.Model.BeginIniti();
				base.View.Model.SetValue("FBillType", text);
				base.View.Model.EndIniti();
			}
			GetBillType();
		}

		/// <summary>
		/// After a whole bill is copied, it rebuilds the row relations with fresh ids, recalculates
		/// dates and reloads the issue-material flag for the copied bill type.
		/// </summary>
		public override void AfterCopyData(CopyDataEventArgs e)
		{
			base.AfterCopyData(e);
			EntryEntity entryEntity = base.View.BusinessInfo.GetEntryEntity("FTreeEntity");
			RemoveRowEntity(entryEntity);
			IEnumerable<DynamicObject> entityDataObject = Model.GetEntityDataObject(entryEntity);
			// Links must be rebuilt before dates and requirement sources are derived from the
			// rows.
			CreateLcRowRelation(entityDataObject);
			CalcDateWithCalendarCallback(entityDataObject);
			string value = MFGBillUtil.GetValue<string>(base.View.Model, "FBillType");
			DynamicObject copiedBillTypePara = BusinessDataServiceHelper.LoadBillTypePara(base.Context, "MoBillTypeParaSetting", value);
			bool dynamicValue = copiedBillTypePara.GetDynamicValue("IssueMtrl", defValue: false);
			base.View.Model.SetValue("FIssueMtrl", dynamicValue);
			SetReqSrc(entityDataObject.ToList());
		}

		/// <summary>
		/// When a tree row is copied, it pairs the new co-product rows with the old ones through
		/// CopyEntryId and gives the new main row a product group.
		/// </summary>
		public override void AfterCopyRow(AfterCopyRowEventArgs e)
		{
			if (e.EntityKey.EqualsIgnoreCase("FTreeEntity"))
			{
				isCopyRow = true;
				CopySrcBillInfo(e.Row, e.NewRow);
				base.Model.SetValue("FInStockOwnerId", Model.GetValue("FInStockOwnerId", e.Row), e.NewRow);
				string oldParentRowId = Model.GetValue("FRowId", e.Row).ToString();
				string newParentRowId = Model.GetValue("FRowId", e.NewRow).ToString();
				DynamicObjectCollection source = Model.DataObject["TreeEntity"] as DynamicObjectCollection;
				// The old children are keyed by CopyEntryId; ToDictionary throws if two children
				// share a key.
				Dictionary<string, DynamicObject> dictionary = source.Where((DynamicObject x) => x["ParentRowId"].ConvertTo<string>(null) == oldParentRowId && x["CopyEntryId"].ConvertTo<long>(0L) > 0).ToDictionary((DynamicObject x) => x["CopyEntryId"].ToString());
				Dictionary<string, DynamicObject> newByProductRows = source.Where((DynamicObject x) => x["ParentRowId"].ConvertTo<string>(null) == newParentRowId).ToDictionary((DynamicObject x) => x["CopyEntryId"].ToString());
				// A main row without co-products gets a fresh group number.
				if (newByProductRows.Count == 0)
				{
					base.View.Model.BeginIniti();
					base.View.Model.SetValue("FGroup", GetNewProductGroupNo(), e.NewRow);
					base.View.Model.EndIniti();
					return;
				}
				int num = 0;
				foreach (KeyValuePair<string, DynamicObject> newByProductRow in newByProductRows)
				{
					// For example, if old main row A has children with CopyEntryId 11 and 12 and
					// new row B does too, each new child takes its partner's values. The group
					// comes from the last matched child, or 0 if none match.
					if (dictionary.TryGetValue(newByProductRow.Key, out DynamicObject value))
					{
						int rowIndex = source.IndexOf(newByProductRow.Value);
						ClearNewLcRowData(value, rowIndex);
						num = newByProductRow.Value["Group"].ConvertTo(0);
					}
				}
				base.View.Model.BeginIniti();
				base.View.Model.SetValue("FGroup", num, e.NewRow);
				base.View.Model.EndIniti();
				SetReqSrc(source.ToList());
			}
		}

		/// <summary>
		/// Read from the form parameters; false when absent.
		/// </summary>
		public bool IsCopyLinkInfo => Model.ParameterData.GetDynamicObjectItemValue<bool>("CopyLinkInfo", defValue: false);

		/// <summary>
		/// Copies the nine source-bill and sales-order reference fields to the new row only when
		/// the CopyLinkInfo parameter is on.
		/// </summary>
		private void CopySrcBillInfo(int oldIndex, int newIndex)
		{
			if (!IsCopyLinkInfo)
			{
				return;
			}
			List<string> list = new List<string>
			{
				"FSrcBillId",
				"FSrcBillNo",
				"FSrcBillType",
				"FSrcBillEntrySeq",
				"FSrcBillEntryId",
				"FSaleOrderEntrySeq",
				"FSaleOrderEntryId",
				"FSaleOrderNo",
				"FSaleOrderId"
			};
			list.ForEach(delegate(string f)
			{
				CopyFieldValue(f, oldIndex, newIndex);
			});
		}

		private void CopyFieldValue(string key, int oldIndex, int newIndex)
		{
			base.Model.SetValue(key, Model.GetValue(key, oldIndex), newIndex);
		}

		/// <summary>
		/// Copies units, quantities, workshop, stock-in limits and ratios, cost rate, operation,
		/// process, output queue and stock-in owner from an old co-product row into the row at
		/// newIndex.
		/// </summary>
		private void ClearNewLcRowData(DynamicObject oldRow, int newIndex)
		{
			Model.SetValue("FUnitId", oldRow["UnitId_Id"], newIndex);
			Model.SetValue("FBaseUnitId", oldRow["BaseUnitId_Id"], newIndex);
			Model.SetValue("FQty", oldRow["Qty"], newIndex);
			Model.SetValue("FBaseUnitQty", oldRow["BaseUnitQty"], newIndex);
			Model.SetValue("FWorkShopID", oldRow["WorkShopID_Id"], newIndex);
			Model.SetValue("FStockInLimitH", oldRow["StockInLimitH"], newIndex);
			Model.SetValue("FBaseStockInLimitH", oldRow["BaseStockInLimitH"], newIndex);
			Model.SetValue("FStockInLimitL", oldRow["StockInLimitL"], newIndex);
			Model.SetValue("FBaseStockInLimitL", oldRow["BaseStockInLimitL"], newIndex);
			Model.SetValue("FStockInUlRatio", oldRow["StockInUlRatio"], newIndex);
			Model.SetValue("FStockInLlRatio", oldRow["StockInLlRatio"], newIndex);
			Model.SetValue("FCostRate", oldRow["CostRate"], newIndex);
			Model.SetValue("FOperId", oldRow["OperId"], newIndex);
			Model.SetValue("FProcessId", oldRow["ProcessId_Id"], newIndex);
			Model.SetValue("FOutPutOptQueue", oldRow["OutPutOptQueue"], newIndex);
			Model.SetValue("FInStockOwnerId", oldRow["InStockOwnerId_Id"], newIndex);
		}

		/// <summary>
		/// Gives every product group fresh ids, for example a group with main row (ProductType "1")
		/// and a co-product gets RowId G on the main row, and the co-product gets its own RowId
		/// with ParentRowId G. Each group is expected to hold a type "1" row; the first one found
		/// is the parent.
		/// </summary>
		private void CreateLcRowRelation(IEnumerable<DynamicObject> dataEntities)
		{
			IEnumerable<IGrouping<string, DynamicObject>> enumerable = dataEntities.GroupBy((DynamicObject x) => x["Group"].ToString());
			foreach (IGrouping<string, DynamicObject> item in enumerable)
			{
				string rowId = Guid.NewGuid().ToString();
				DynamicObject dynamicObject = item.FirstOrDefault((DynamicObject x) => "1".EqualsIgnoreCase(x["ProductType"].ToString()));
				List<DynamicObject> lcRows = item.Where((DynamicObject x) => !"1".EqualsIgnoreCase(x["ProductType"].ToString())).ToList();
				dynamicObject["RowId"] = rowId;
				lcRows.ForEach(delegate(DynamicObject lcRow)
				{
					lcRow["RowId"] = Guid.NewGuid().ToString();
					lcRow["ParentRowId"] = rowId;
				});
			}
		}

		public override void AfterCreateNewEntryRow(CreateNewEntryEventArgs e)
		{
			base.AfterCreateNewEntryRow(e);
			if (e.Entity.Key.EqualsIgnoreCase("FTreeEntity"))
			{
				// Every new tree row gets a sequential GUID so children can point at it.
				Model.SetValue("FROWID", SequentialGuid.NewGuid().ToString(), e.Row);
				if (IsCreatingLCProduct)
				{
					// A co-product row created under the current master row takes the master's
					// RowId as its parent, and the master's expand type is set to 16 and redrawn
					// in the grid.
					string value = MFGBillUtil.GetValue<string>(Model, "FROWID", CurrentMasterRow, "", null);
					base.View.Model.SetValue("FPARENTROWID", value, e.Row);
					Model.SetValue("FROWEXPANDTYPE", 16, CurrentMasterRow);
					base.View.UpdateView("FROWEXPANDTYPE", CurrentMasterRow);
				}
				else
				{
					Model.SetValue("FROWEXPANDTYPE", 0, e.Row);
				}
			}
		}

		public override void BeforeBindData(EventArgs e)
		{
			base.BeforeBindData(e);
			// Locks are applied before binding, and focus starts on the first tree row.
			SetConditionedLock();
			SetFieldLock();
			base.View.SetEntityFocusRow("FTreeEntity", 0);
			if (base.View.OpenParameter.Status==OperationStatus.ADDNEW)
			{
				SetBillType();
			}
		}
	}
}
