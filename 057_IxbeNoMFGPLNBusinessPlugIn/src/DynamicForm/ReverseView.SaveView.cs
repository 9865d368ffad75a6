/*
 * Backs a manual reservation view with a BOM tree, a demand grid and supply sub-rows. Clicking
 * another tree row first pushes quantity edits from the previous row through its subtree. Moving
 * to a different demand tree asks the user whether to save the old tree's reservations. Saving
 * gathers the cached view data for every row of that tree and validates it. A valid save then
 * releases excess weak supply, creates the reservation links, writes back the reserve type and
 * logs what was reserved. Supply rows coming from reservation links are merged into the supply
 * grid by matching their bill, inter and entry ids.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.Core.MFG.PLN.Reserved.ReserveArgs;
using IxbeNo.MFG.BusinessCommon.BillPlugIn;
using static IxbeNo.MFG.Common.BusinessEntity.PLN.ReserveViewDataView;
using IxbeNo.MFG.ServiceHelper.PLN;

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm
{
	public partial class ReverseView : AbstractMFGDynamicFormPlugIn
	{
		/// <summary>
		/// Merges incoming supply rows into the grid's supply collection in place, keyed on form
		/// id, inter id and entry id. The two sides use different defaults, empty string on grid
		/// rows and "0" on incoming rows, so a key missing from both never matches.
		/// </summary>
		private void FillSupplyEntry(List<DynamicObject> supplyInfos, DynamicObjectCollection supplyEntryData)
		{
			List<DynamicObject> supplyList = new List<DynamicObject>();
			foreach (DynamicObject supplyRow in supplyInfos)
			{
				DynamicObject findRow = supplyEntryData.Where((DynamicObject p) =>
					p.GetDynamicObjectItemValue("SupplyFormID_Id", "") == supplyRow.GetDynamicObjectItemValue("RelationFormId_Id", "0")
					&& p.GetDynamicObjectItemValue("SupplyInterID", "") == supplyRow.GetDynamicObjectItemValue("RelationInterId", "0")
					&& p.GetDynamicObjectItemValue("SupplyEntryId", "") == supplyRow.GetDynamicObjectItemValue("RelationEntryId", "0")
				).FirstOrDefault();
				// A supply already on the grid is marked as fully used, with actual supply set to
				// its whole base quantity, and takes the incoming sequence number.
				if (findRow != null)
				{
					findRow["BaseActSupplyQty"] = findRow.GetDynamicObjectItemValue("BaseQty", (decimal)0);
					findRow["SupplySeqNO"] = supplyRow.GetDynamicObjectItemValue("RelationEntrySeq", 0L);
				}
				else
				{
					// New rows are collected first so their references can be loaded in a single
					// batch call before they join the grid.
					BottomSubEntity subrow = CreateSupplyEntryRow(supplyRow);
					supplyList.Add(subrow.DataEntity);
				}
			}
			if (!supplyList.IsEmpty())
			{
				// Fills the referenced objects of the new rows from their *_Id values so the grid
				// can show them.
				DBServiceHelper.LoadReferenceObject(this.View.Context, supplyList.ToArray(), GetSupplyEntity.DynamicObjectType, false);
				supplyList.ForEach(delegate(DynamicObject p)
				{
					supplyEntryData.Add(p);
				});
			}
		}

		/// <summary>
		/// Builds an unattached supply grid row from a reservation-link row, renaming the Relation*
		/// fields to the Supply* fields.
		/// </summary>
		private BottomSubEntity CreateSupplyEntryRow(DynamicObject willInRow)
		{
			DynamicObject supplyRow = new DynamicObject(GetSupplyEntity.DynamicObjectType);
			BottomSubEntity bottomSubEntity = new BottomSubEntity(supplyRow);
			bottomSubEntity.SupplyOrgID_Id = willInRow.GetDynamicObjectItemValue("SupplyOrgId_Id", 0L);
			bottomSubEntity.SupplyMaterialID_Id = willInRow.GetDynamicObjectItemValue("MaterialId_Id", 0L);
			bottomSubEntity.SupplyFormID_Id = willInRow.GetDynamicObjectItemValue("RelationFormId_Id", "");
			bottomSubEntity.SupplyInterID = willInRow.GetDynamicObjectItemValue("RelationInterId", "");
			bottomSubEntity.SupplyEntryId = willInRow.GetDynamicObjectItemValue("RelationEntryId", "");
			bottomSubEntity.SupplyBillNO = willInRow.GetDynamicObjectItemValue("RelationBillNo", "");
			bottomSubEntity.SupplySeqNO = willInRow.GetDynamicObjectItemValue("RelationEntrySeq", 0L);
			// The base supply unit is always left at 0 here, whatever the source row holds.
			bottomSubEntity.BaseSupplyUnitID_Id = 0L;
			// A source row with no supply date gets the current time.
			bottomSubEntity.SupplyDate = willInRow.GetDynamicObjectItemValue("SupplyDate", DateTime.Now);
			bottomSubEntity.SupplyStockID_Id = willInRow.GetDynamicObjectItemValue("StockId_Id", 0L);
			bottomSubEntity.SupplyStockLocID_Id = willInRow.GetDynamicObjectItemValue("StockLocId_Id", 0L);
			bottomSubEntity.SupplyBomID_Id = willInRow.GetDynamicObjectItemValue("BomId_Id", 0L);
			bottomSubEntity.SupplyMtoNO = willInRow.GetDynamicObjectItemValue("MtoNo", "");
			bottomSubEntity.SupplyAuxproID_Id = willInRow.GetDynamicObjectItemValue("AuxPropId_Id", 0L);
			bottomSubEntity.SupplyLot_Id = willInRow.GetDynamicObjectItemValue("Lot_Id", 0L);
			bottomSubEntity.SupplyLot_Text = willInRow.GetDynamicObjectItemValue("Lot_Text", "");
			return bottomSubEntity;
		}

		/// <summary>
		/// Handles a change of tree row by first flushing the previous row, whose id is kept in
		/// lastBomTreeRowId, and then loading the demand for the new row.
		/// </summary>
		private void BomTreeClickRowChange(int currentRowIndex)
		{
			DynamicObjectCollection bomTreeDatas = this.View.Model.GetEntityDataObject(GetBomTreeEntity);
			if (bomTreeDatas.IsEmpty())
			{
				return;
			}
			DynamicObject currentRow = bomTreeDatas[currentRowIndex];
			string rowId = currentRow.GetDynamicObjectItemValue("BRowId", string.Empty);
			// The cascades run on the row being left, so its edited quantities reach its children
			// before any save or reload.
			CascadeUpdateSubQty(lastBomTreeRowId);
			CascadeUpdateChildDemandQty(lastBomTreeRowId);
			if (IsAnotherTree(lastBomTreeRowId, rowId))
			{
				// The old tree's rows are captured before the prompt, so the callback works on the
				// previous tree even after lastBomTreeRowId changes.
				List<DynamicObject> bomTree = bomTreeInSameDemand(lastBomTreeRowId);
				this.View.ShowWarnningMessage(ResManager.LoadKDString("切换到新的需求树，是否保存原需求的预留结果?", "015098000003288", SubSystemType.MFG, new object[0]), ResManager.LoadKDString("手工预留", "015098000003289", SubSystemType.MFG, new object[0]), MessageBoxOptions.YesNo, delegate (MessageBoxResult messageResult)
				{
					if (messageResult == MessageBoxResult.Yes)
					{
						// Yes saves the old tree with isTreeChaneSave set. Only a successful save
						// reloads supply, using every supply org listed in demandSupplyMapDic, and
						// refreshes the reserve link cache.
						bool willUpdate = this.SaveViewData(bomTree, true);
						if (willUpdate)
						{
							List<long> lstSupplyOrg = new List<long>();
							foreach (KeyValuePair<long, List<long>> item in demandSupplyMapDic)
							{
								lstSupplyOrg.AddRange(item.Value);
							}
							GetSupplyData(lstMaterial, lstDemandOrg, lstSupplyOrg, currentRowIndex);
							reserveLinkCache = GetReserveLink(reserveOption.OperationBillInfo);
						}
					}
					else
					{
						// No discards the unsaved edits of the old tree and shows the new row's
						// demand.
						this.CleanViewData(bomTree);
						this.SetDemandEntryDataByTreeRow(currentRowIndex);
					}
				}, MessageBoxType.Advise);
			}
			else
			{
				SetDemandEntryDataByTreeRow(currentRowIndex);
			}
			// This runs right after the prompt is raised, not after the user answers.
			lastBomTreeRowId = rowId;
		}

		/// <summary>
		/// Returns the tree rows that share one demand with the given row. In PPBOM mode a level-0
		/// row is the root, so its own id is the parent id; any deeper row uses its BParentRowId.
		/// </summary>
		private List<DynamicObject> bomTreeInSameDemand(string rowId)
		{
			List<DynamicObject> returnList = new List<DynamicObject>();
			string parentRowId = string.Empty;
			DynamicObjectCollection bomTreeDatas = this.View.Model.GetEntityDataObject(GetBomTreeEntity);
			DynamicObject treeRowData = (from p in bomTreeDatas
										 where p.GetDynamicObjectItemValue("BRowId", "") == rowId
										 select p).FirstOrDefault();
			int bomLevel = treeRowData.GetDynamicObjectItemValue("BBomLevel", 0);
			if (isPPbom)
			{
				if (bomLevel == 0)
				{
					parentRowId = treeRowData.GetDynamicObjectItemValue("BRowId", string.Empty);
				}
				else
				{
					parentRowId = treeRowData.GetDynamicObjectItemValue("BParentRowId", string.Empty);
				}
				// Level-0 rows are filtered out. For a root R with children A and B, clicking R or
				// A gives [A, B].
				returnList = (from p in bomTreeDatas
							  where p.GetDynamicObjectItemValue("BBomLevel", 0) != 0
							  && p.GetDynamicObjectItemValue("BParentRowId", string.Empty) == parentRowId
							  select p).ToList();
			}
			else
			{
				// Outside PPBOM mode the rows are grouped by their source bill, and a row matches
				// when form id, inter id and entry id are all equal.
				OriBillInfo srcBillInfo = new OriBillInfo(treeRowData.GetDynamicObjectItemValue("SrcFormId_Id", ""), treeRowData.GetDynamicObjectItemValue("SrcInterId", ""), treeRowData.GetDynamicObjectItemValue("SrcEntryId", ""));
				returnList = (from p in bomTreeDatas
							  where p.GetDynamicObjectItemValue("SrcFormId_Id", "") == srcBillInfo.FormID
							 && p.GetDynamicObjectItemValue("SrcInterId", "") == srcBillInfo.InterID
							 && p.GetDynamicObjectItemValue("SrcEntryId", "") == srcBillInfo.EntryID
							 select p).ToList();
			}
			return returnList;
		}

		/// <summary>
		/// Applies only when the operated bill is a forecast or a sales order.
		/// </summary>
		public override void BeforeControlDataBinder(BeforeControlDataBinder e)
		{
			base.BeforeControlDataBinder(e);
			if (reserveOption.IsNullOrEmpty())
			{
				return;
			}
			string bsKey = reserveOption.OperationBillBusinessInfo.GetForm().Id;
			if (bsKey.EqualsIgnoreCase("PLN_FORECAST") || bsKey.EqualsIgnoreCase("SAL_SaleOrder"))
			{
				if (e.RowData.IsNullOrEmpty())
				{
					return;
				}
				// For the bottom supply grid, the FChoose editor is disabled on every supply row
				// of a demand whose material does not allow manual reservation.
				if (e.Control.Key.EqualsIgnoreCase("FBottomSubEntity"))
				{
					DynamicObjectCollection topEntity = e.RowData.GetDynamicObjectItemValue<DynamicObjectCollection>("TopEntity", null);
					if (topEntity.IsEmpty())
					{
						return;
					}
					foreach (DynamicObject topRow in topEntity)
					{
						DynamicObjectCollection bottom = topRow.GetDynamicValue<DynamicObjectCollection>("BottomSubEntity", null) as DynamicObjectCollection;
						if (!bottom.IsEmpty())
						{
							DynamicObject material = topRow.GetDynamicValue<DynamicObject>("MaterialID", null);
							if (!material.IsNullOrEmpty())
							{
								bool handleReserve = material.GetDynamicValue<bool>("IsHandleReserve", false);
								if (!handleReserve)
								{
									foreach (DynamicObject bot in bottom)
									{
										(this.View.GetFieldEditor("FChoose", bottom.IndexOf(bot)) as Control).Enabled = false;
									}
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Saves the reservations for the given tree rows and returns whether validation passed.
		/// Tree rows with no cached view data are skipped.
		/// </summary>
		private bool SaveViewData(List<DynamicObject> bomTreeData, bool isTreeChaneSave = false)
		{
			List<DynamicObject> lstViewData = new List<DynamicObject>();
			bomTreeData.ForEach(delegate(DynamicObject p)
			{
				string text = p.GetDynamicObjectItemValue("BRowId", "");
				DynamicObject viewDataFromDic = GetViewDataFromDic(text);
				if (viewDataFromDic != null)
				{
					lstViewData.Add(viewDataFromDic);
				}
			});
			IOperationResult operationResult = ViewDataValidation(bomTreeData, lstViewData);
			if (operationResult.IsSuccess)
			{
				// A supply row is partly released when the quantity removed from it, original
				// minus current, exceeds total minus the less-reserve quantity. With original 100,
				// current 30, total 80 and less-reserve 20, 70 > 60, so 10 is released as weak
				// supply.
				List<BottomSubEntity> willReleaseRows = (from p in WillInBillDataCache
														 where p.BaseOriSupplyQty - p.BaseSupplyQty > p.BaseSupplyTotalQty - p.LessReserveQty
														 select p).ToList();
				if (!willReleaseRows.IsEmpty())
				{
					ReserveArgs<ReleaseRowInfo> args = new ReserveArgs<ReleaseRowInfo>();
					List<ReleaseRowInfo> lstReleaseRow = new List<ReleaseRowInfo>();
					willReleaseRows.ForEach(delegate (BottomSubEntity p)
					{
						ReleaseRowInfo rrow = new ReleaseRowInfo();
						rrow = new ReleaseRowInfo(p.SupplyFormID_Id, p.SupplyInterID, p.SupplyEntryId);
						rrow.BaseQty = p.BaseOriSupplyQty - p.BaseSupplyQty - (p.BaseSupplyTotalQty - p.LessReserveQty);
						lstReleaseRow.Add(rrow);
					});
					args.SelectRows = lstReleaseRow;
					ReserveLinkServiceHelper.ReleaseWeakSupply(base.Context, args, OperateOption.Create());
				}
				// Child demand is released before the new links are created from the same view
				// data.
				ReleaseChildDemand(lstViewData);
				ReserveLinkServiceHelper.ReserveLinkCreateByReserveView(base.Context, lstViewData, null);
				WriteBackReserveTypeField(lstViewData);
				if (isTreeChaneSave)
				{
					// The view data is reset only for a save triggered by a tree switch.
					RetSetViewDataAfterSaver(lstViewData);
				}
				WriteReserveLinkCreateLog(lstViewData);
			}
			else
			{
				ShowValidationMessage(operationResult.ValidationErrors);
				// When validation also returns a will-in-bill object, the cache is corrected from
				// it and the tree's view data is rebuilt. Either way the demand grid reloads for
				// the current tree row.
				if (operationResult.FuncResult != null)
				{
					FixWillInBillCache(ConvertWillInBillToSupplyRows(operationResult.FuncResult as DynamicObject));
					ResetSetViewData(bomTreeData);
				}
				int currentRowIndex = this.View.Model.GetEntryCurrentRowIndex(GetBomTreeEntity.Key);
				SetDemandEntryDataByTreeRow(currentRowIndex);
			}
			return operationResult.IsSuccess;
		}

		/// <summary>
		/// Writes a single business log entry that lists the quantities reserved on this save.
		/// Nothing is written when the list is empty.
		/// </summary>
		private void WriteReserveLinkCreateLog(List<DynamicObject> lstViewData)
		{
			string descrption = string.Empty;
			if (lstViewData.Count() > 0)
			{
				// The bill number in the heading comes from the first demand row of the first view
				// data.
				DynamicObject demandEntity = (from dobj in (lstViewData[0]["TopEntity"] as DynamicObjectCollection)
											  select dobj).ToList()[0];
				descrption = string.Format(ResManager.LoadKDString("单据号/分录为{0}的单据手工创建预留成功！具体为：", "015098000018281", SubSystemType.MFG, new object[0]), demandEntity.GetDynamicValue<string>("DemandBillNO", null));
				foreach (DynamicObject oneViewData in lstViewData)
				{
					// Only the first demand row of each view data is reported.
					DynamicObject topRow = (from dobj in (oneViewData["TopEntity"] as DynamicObjectCollection)
											select dobj).ToList()[0];
					DynamicObject material = topRow.GetDynamicValue<DynamicObject>("MaterialID", null);
					decimal baseReservedQty = topRow.GetDynamicValue<decimal>("BaseReservedQty", (decimal)0);
					// Materials with no positive reserved quantity are left out, and so are supply
					// rows with no positive actual supply.
					if (baseReservedQty > 0)
					{
						descrption += string.Format(ResManager.LoadKDString("物料{0}，物料编码{1}，创建预留数量{2}，对应供应为：", "015098000018387", SubSystemType.MFG, new object[0]), material["Name"], material["Number"], baseReservedQty);
						DynamicObjectCollection bottom = topRow.GetDynamicValue<DynamicObjectCollection>("BottomSubEntity", null);
						foreach (DynamicObject botRow in bottom)
						{
							if (botRow.GetDynamicValue<decimal>("BaseActSupplyQty", (decimal)0) > 0)
							{
								string supplyBillNo = botRow.GetDynamicValue<string>("SupplyBillNO", null);
								if (!supplyBillNo.IsNullOrEmptyOrWhiteSpace())
								{
									descrption += string.Format(ResManager.LoadKDString("单据号/分录为{0}的供应单据，预留数量为{1}；", "015098000018388", SubSystemType.MFG, new object[0]), supplyBillNo, botRow.GetDynamicValue<decimal>("BaseActSupplyQty", (decimal)0));
								}
								else
								{
									descrption += string.Format(ResManager.LoadKDString("即时库存的供应，预留数量为{0}；", "015098000018569", SubSystemType.MFG, new object[0]), botRow.GetDynamicValue<decimal>("BaseActSupplyQty", (decimal)0));
								}
							}
						}
					}
				}
				// The log entry has an empty primary key, so it records the operation only and
				// points to no single object.
				LogObject logObject = new LogObject
				{
					pkValue = "",
					Description = descrption,
					OperateName = ResManager.LoadKDString("手工创建预留", "015098000018283", SubSystemType.MFG, new object[0]),
					ObjectTypeId = "PLN_REVERSEVIEW",
					SubSystemId = this.View.Model.SubSytemId,
					Environment = OperatingEnvironment.Service
				};
				LogServiceHelper.WriteLog(base.Context, logObject);
			}
		}

	}
}
