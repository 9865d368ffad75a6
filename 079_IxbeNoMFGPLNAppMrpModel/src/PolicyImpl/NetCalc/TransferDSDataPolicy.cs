/*
 * Turns one net-demand group's plan order or requirement order into demand and supply rows for the
 * MRP calculation model. When the group has a plan order, BOM expansion results become demand
 * rows, or supply rows for return-type children, and co-product entries become supply rows. The
 * plan order itself and any requirement order then each add one supply row. Demand rows are only
 * appended to the global context's TransferDemandRows, while supply rows are saved at once. Supply
 * rows whose base supply quantity is zero or negative are logged in the shared global zero-row
 * lists and left out of the save.
 */
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.BD;
using IxbeNo.Core.BD.ServiceArgs;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.Common;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.PLN.MrpEntity;
using IxbeNo.MFG.App;
using IxbeNo.MFG.App.Util;
using IxbeNo.MFG.Common.BusinessEntity.ENG.BomExpand;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using static IxbeNo.MFG.Common.BusinessEntity.PLN.MrpCalcBillView;
using IxbeNo.MFG.Contracts;
using IxbeNo.MFG.PLN.App.MrpModel.MrpDynamicPolicy;
using IxbeNo.MFG.PLN.App.MrpModel.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.NetCalc
{
	/// <summary>
	/// Net-calculation policy that moves order data into the demand/supply model; the attribute
	/// arguments are passed through to the progress framework as they stand.
	/// </summary>
	[MrpProgressItemAttribute("P0040", "20")]
	public class TransferDSDataPolicy : AbstractNetCalcPolicy
	{
		public override AbstractNetCalcPolicy.Enu_NetCalcPolicyCallStyle CallStyle
		{
			get
			{
				return AbstractNetCalcPolicy.Enu_NetCalcPolicyCallStyle.KdLastSingleExecutionMode;
			}
		}

		/// <summary>
		/// Each field-map list below is copied from MrpMetadataContext during initialisation. An
		/// empty list means no field mapping is done, so only the explicit assignments in the
		/// create methods fill the row.
		/// </summary>
		protected List<FieldMapHandle> SupplyFieldMapHandle { get; set; }

		protected List<FieldMapHandle> CobyFieldMapHandle { get; set; }

		public List<FieldMapHandle> PLSupplyFieldMapHandles { get; set; }

		public List<FieldMapHandle> ROSupplyFieldMapHandles { get; set; }

		/// <summary>
		/// Passed to the demand-row creation for BOM expansion children, together with the base
		/// FieldMapHandles.
		/// </summary>
		public List<FieldMapHandle> PLBomDemandFieldMapHandles { get; set; }

		/// <summary>
		/// Supply entry metadata used only to create co-product supply rows; CreateSupplyDataPl and
		/// CreateSupplyDataRo look the entry entity up again themselves.
		/// </summary>
		protected EntryEntity SupplyEntity { get; set; }

		/// <summary>
		/// Must run before OnExecuteDataPolicy, because every create method reads the handle lists
		/// and SupplyEntity set here.
		/// </summary>
		protected override void OnInitializeDataPolicy()
		{
			this.SupplyEntity = this.MrpGlobalDataContext.MrpDynamicMetaContainer.MrpCalcMetadata.BusinessInfo.GetEntryEntity("FSupplyEntity");
			base.OnInitializeDataPolicy();
			this.CobyFieldMapHandle = this.MrpMetadataContext.CobyFieldMapHandle;
			this.SupplyFieldMapHandle = this.MrpMetadataContext.SupplyFieldMapHandle;
			this.PLSupplyFieldMapHandles = this.MrpMetadataContext.PLSupplyFieldMapHandles;
			this.ROSupplyFieldMapHandles = this.MrpMetadataContext.ROSupplyFieldMapHandles;
			this.PLBomDemandFieldMapHandles = this.MrpMetadataContext.PLBomDemandFieldMapHandles;
		}

		protected override void OnExecuteDataPolicy()
		{
			// A group with neither order type has nothing to transfer, so nothing is added to the
			// global lists.
			if (this.MrpDemandDimContext.MrpNetDemandContextGroup.PlanOrderItem == null && this.MrpDemandDimContext.MrpNetDemandContextGroup.RequirementOrderItem == null)
			{
				return;
			}
			MrpNetDemandContextGroup mrpNetDemandContextGroup = this.MrpDemandDimContext.MrpNetDemandContextGroup;
			List<DynamicObject> demandRows = new List<DynamicObject>();
			List<DynamicObject> supplyRows = new List<DynamicObject>();
			// Demand rows come only from BOM expansion; supply rows collect expansion return
			// children, then co-products, then the plan order and requirement order rows, in that
			// order.
			this.AddExpandResultToDSModel(mrpNetDemandContextGroup, ref demandRows, ref supplyRows);
			this.AddPLCobyDataToDSModel(mrpNetDemandContextGroup, ref supplyRows);
			this.AddPLDataToDSModel(mrpNetDemandContextGroup, ref supplyRows);
			foreach (DynamicObject dynamicObject in demandRows)
			{
				DemandData demandData = (DemandData)dynamicObject;
				// The customize service may change each demand row before its DataSource is
				// stamped.
				base.ExtendServiceProvider.GetService<IMRPCustomizePolicy>().UpdateDemandInfo(demandData, base.ExtendServiceProvider);
				this.UpdataDemandDataSource(demandData);
			}
			foreach (DynamicObject newSupply in supplyRows)
			{
				SupplyData supplyData = (SupplyData)newSupply;
				this.UpdataSupplyDataSource(supplyData);
				// A row whose base supply quantity is zero or negative is recorded by its Id, so
				// the filter below can skip it. Example: a plan order yielding 100 against net
				// demands totalling 120 gives -20, so its row is logged here.
				if (supplyData.BaseSupplyQty <= 0m)
				{
					this.MrpGlobalDataContext.TransferSupplyZeroRows.Add(supplyData.DataEntity);
					this.MrpGlobalDataContext.TransferSupplyZeroRowIds.Add(supplyData.DataEntity.GetDynamicValue<string>("Id", null));
				}
			}
			if (demandRows.Count > 0)
			{
				// Demand rows are not saved here; they are only queued on the global context.
				this.MrpGlobalDataContext.TransferDemandRows.AddRange(demandRows);
			}
			if (supplyRows.Count > 0)
			{
				// The precise-selection record is taken from all supply rows, including
				// zero-quantity ones that are not saved.
				this.RecordSupplyOfHasNextLevelDemand(supplyRows);
				List<DynamicObject> rowsToSave = new List<DynamicObject>();
				// The zero-row list is global, so it can also hold Ids from earlier groups. When
				// it is empty, every row is saved without filtering; otherwise each row's Id is
				// checked against the accumulated Id set.
				if (ListUtils.IsEmpty<DynamicObject>(this.MrpGlobalDataContext.TransferSupplyZeroRows))
				{
					rowsToSave = supplyRows;
				}
				else
				{
					foreach (DynamicObject supplyCandidate in supplyRows)
					{
						string dynamicValue = supplyCandidate.GetDynamicValue<string>("Id", null);
						if (!this.MrpGlobalDataContext.TransferSupplyZeroRowIds.Contains(dynamicValue))
						{
							rowsToSave.Add(supplyCandidate);
						}
					}
				}
				if (!ListUtils.IsEmpty<DynamicObject>(rowsToSave))
				{
					// All rows are saved with the type of the first row, so every row in rowsToSave is
					// assumed to come from the same FSupplyEntity type.
					DynamicObjectType dynamicObjectType = rowsToSave.First<DynamicObject>().DynamicObjectType;
					MFGDataManagerUtil.SaveData(this.Context, rowsToSave.ToArray(), dynamicObjectType, false, true);
				}
			}
		}

		/// <summary>
		/// Records the source bills of the given supply rows, but only in precise-selection mode;
		/// the check is repeated in the per-row overload so that overload can be called on its own.
		/// </summary>
		private void RecordSupplyOfHasNextLevelDemand(List<DynamicObject> lstRelativeSupplyData)
		{
			if (!this.MrpGlobalDataContext.IsPreciseSelBill)
			{
				return;
			}
			foreach (DynamicObject dynamicObject in lstRelativeSupplyData)
			{
				SupplyData supplyRowView = (SupplyData)dynamicObject;
				this.RecordSupplyOfHasNextLevelDemand(supplyRowView);
			}
		}

		private void RecordSupplyOfHasNextLevelDemand(SupplyData supplyRowView)
		{
			if (!this.MrpGlobalDataContext.IsPreciseSelBill)
			{
				return;
			}
			// Only plan order, production order, subcontract requisition and purchase order
			// sources are recorded. Requirement-order supply rows, whose form id is
			// PLN_REQUIREMENTORDER, never reach this list.
			if (supplyRowView.RelationFormId_Id.EqualsIgnoreCase("PLN_PLANORDER") || supplyRowView.RelationFormId_Id.EqualsIgnoreCase("PRD_MO") || supplyRowView.RelationFormId_Id.EqualsIgnoreCase("SUB_SUBREQORDER") || supplyRowView.RelationFormId_Id.EqualsIgnoreCase("PUR_PurchaseOrder"))
			{
				OriBillInfo item = new OriBillInfo(supplyRowView.RelationFormId_Id, supplyRowView.RelationInterId, supplyRowView.RelationEntryId);
				this.MrpGlobalDataContext.SupplyOfHasNextLevelDemand.Add(item);
			}
		}

		/// <summary>
		/// Needs a plan order and at least one expansion row. A child is used only if its material
		/// is in MaterialDataPkIds and IsMrpRun is set.
		/// </summary>
		private void AddExpandResultToDSModel(MrpNetDemandContextGroup demandGroupRow, ref List<DynamicObject> lstRelativeDemandData, ref List<DynamicObject> lstRelativeSupplyData)
		{
			if (demandGroupRow.PlanOrderItem == null || ListUtils.IsEmpty<DynamicObject>(demandGroupRow.BomExpandResultList))
			{
				return;
			}
			PlanOrderBillView planOrderBillView = (PlanOrderBillView)demandGroupRow.PlanOrderItem;
			// Each PathEntryId must be unique among the plan order's BOM entries, or ToDictionary
			// throws. Every qualifying expansion row also needs a matching entry, or the lookup
			// below throws.
			Dictionary<string, PlanOrderBillView.PLBOMENTRY> dictionary = planOrderBillView.PLBOMENTRYList.ToDictionary((PlanOrderBillView.PLBOMENTRY o) => o.PathEntryId);
			foreach (DynamicObject dynamicObject in demandGroupRow.BomExpandResultList)
			{
				BomExpandView.BomExpandResult bomExpandResult = (BomExpandView.BomExpandResult)dynamicObject;
				if (this.MrpGlobalDataContext.MaterialDataPkIds.Contains(bomExpandResult.MaterialId_Id) && bomExpandResult.IsMrpRun)
				{
					bomExpandResult.RowId = dictionary[bomExpandResult.PathEntryId].Id.ToString();
					MaterialData materialData = (MaterialData)this.MrpGlobalDataContext.MaterialDataObject(bomExpandResult.MaterialId_Id);
					// Materials flagged CsdScrap use the actual quantity, which the name suggests
					// includes scrap, and others use the base quantity. Return-type children
					// always take BaseQty instead.
					decimal dDemandQty = materialData.CsdScrap ? bomExpandResult.BaseActualQty : bomExpandResult.BaseQty;
					if (bomExpandResult.MaterialType == IxbeNo.Core.MFG.EnumConst.Enums.Enu_BOMChildType.KdBOMChildReturn.ToString("D"))
					{
						dDemandQty = bomExpandResult.BaseQty;
						this.AddRelativeDSData(lstRelativeSupplyData, this.CreateRelativeSupplyData(demandGroupRow, bomExpandResult, demandGroupRow.PlanOrderItem, dDemandQty));
					}
					else if (this.MrpGlobalDataContext.IsDemandOrg(bomExpandResult.DemandOrgId_Id))
					{
						this.AddRelativeDSData(lstRelativeDemandData, this.CreateRelativeDemandData(demandGroupRow, bomExpandResult, demandGroupRow.PlanOrderItem, dDemandQty, null));
					}
				}
			}
		}

		/// <summary>
		/// Virtual so a subclass can change how a demand row is built. Dynamic field keys are
		/// resolved against the material of the group's head row, not the child's material. This
		/// class always passes a null release type.
		/// </summary>
		protected virtual DynamicObject CreateRelativeDemandData(MrpNetDemandContextGroup demandGroupRow, BomExpandView.BomExpandResult bomExpandRow, DynamicObject planOrderData, decimal dDemandQty, IxbeNo.Core.MFG.EnumConst.Enums.Enu_ReleaseType? releaseType)
		{
			return MrpNetCalcUtil.CreateDemandDataByBomExpandResult(base.ExtendServiceProvider, demandGroupRow.MrpNetDemandContextRows, bomExpandRow, (PlanOrderBillView)planOrderData, this.FieldMapHandles, this.PLBomDemandFieldMapHandles, dDemandQty, releaseType, (string k) => this.GetDynamicFieldValue(k, demandGroupRow.HeadRow.OwnerDemandContext.MaterialDataEntity));
		}

		/// <summary>
		/// Virtual counterpart for return-type children, mapped with SupplyFieldMapHandle. Dynamic
		/// keys also resolve against the head row's material.
		/// </summary>
		protected virtual DynamicObject CreateRelativeSupplyData(MrpNetDemandContextGroup demandGroupRow, BomExpandView.BomExpandResult bomExpandRow, DynamicObject planOrderData, decimal dOrderQty)
		{
			return MrpNetCalcUtil.CreateSupplyDataByBomExpandResult(base.ExtendServiceProvider, demandGroupRow.MrpNetDemandContextRows, bomExpandRow, (PlanOrderBillView)planOrderData, this.SupplyFieldMapHandle, dOrderQty, (string key) => this.GetDynamicFieldValue(key, demandGroupRow.HeadRow.OwnerDemandContext.MaterialDataEntity));
		}

		/// <summary>
		/// A null row from a create method is dropped here rather than added to the list.
		/// </summary>
		private void AddRelativeDSData(List<DynamicObject> lstDSRows, DynamicObject dsData)
		{
			if (dsData == null || lstDSRows == null)
			{
				return;
			}
			lstDSRows.Add(dsData);
		}

		/// <summary>
		/// Only co-product entries whose material is in MaterialDataPkIds become supply rows, each
		/// linked back to its plan order entry.
		/// </summary>
		private void AddPLCobyDataToDSModel(MrpNetDemandContextGroup demandGroupRow, ref List<DynamicObject> lstRelativeSupplyData)
		{
			if (demandGroupRow.PlanOrderItem == null)
			{
				return;
			}
			PlanOrderBillView planOrderBillView = (PlanOrderBillView)demandGroupRow.PlanOrderItem;
			if (ListUtils.IsEmpty<PlanOrderBillView.PLCOBYENTRY>(planOrderBillView.PLCOBYENTRYList))
			{
				return;
			}
			foreach (PlanOrderBillView.PLCOBYENTRY plcobyentry in planOrderBillView.PLCOBYENTRYList)
			{
				if (this.MrpGlobalDataContext.MaterialDataPkIds.Contains(plcobyentry.MaterialId_Id))
				{
					SupplyData supplyData = (SupplyData)(this.SupplyEntity.DynamicObjectType.CreateInstance() as DynamicObject);
					MaterialData materialData = (MaterialData)this.MrpGlobalDataContext.MaterialDataObject(plcobyentry.MaterialId_Id);
					// With mapping handles, values come from the co-product entry. Without them, a
					// fixed set of fields is copied from the entry and its plan order header, with
					// a far-future end date and zero BOM id.
					if (!ListUtils.IsEmpty<FieldMapHandle>(this.CobyFieldMapHandle))
					{
						List<FieldMapHandle> cobyFieldMapHandle = this.CobyFieldMapHandle;
						DynamicObject dataEntity = supplyData.DataEntity;
						DynamicObject cobyEntryEntity = plcobyentry.DataEntity;
						MrpDataPolicyUtil.DoFieldMapping(cobyFieldMapHandle, dataEntity, cobyEntryEntity, (string key) => this.GetDynamicFieldValue(key, materialData.DataEntity));
					}
					else
					{
						supplyData.AuxPropId_Id = plcobyentry.AuxPropId_Id;
						supplyData.BaseUnitID_Id = plcobyentry.BaseUnitID_Id;
						supplyData.BomId_Id = 0L;
						supplyData.ComputeId = this.MrpGlobalDataContext.ComputeId;
						supplyData.EndDate = new DateTime?(new DateTime(9999, 12, 31));
						supplyData.ExtendControl = 0L;
						supplyData.MaterialId_Id = plcobyentry.MaterialId_Id;
						supplyData.MtoNo = planOrderBillView.MtoNo;
						supplyData.OrgId_Id = planOrderBillView.SupplyOrgId_Id;
						supplyData.PlanFinishDate = planOrderBillView.FirmFinishDate;
						supplyData.PlanStartDate = planOrderBillView.FirmStartDate;
						supplyData.ProjectNo = planOrderBillView.ProjectNo;
						supplyData.RelationBillNo = planOrderBillView.BillNo;
						supplyData.RelationBillTypeId = planOrderBillView.FBillTypeID_Id;
						supplyData.RelationEntrySeq = (long)plcobyentry.Seq;
						supplyData.RelationFormId_Id = planOrderBillView.FFormId;
						supplyData.StartDate = planOrderBillView.FirmFinishDate;
						supplyData.SupplyDate = planOrderBillView.FirmFinishDate;
						supplyData.SupplyOrgId_Id = planOrderBillView.SupplyOrgId_Id;
						supplyData.UnitId_Id = plcobyentry.UnitID_Id;
						supplyData.BaseQty = plcobyentry.BaseFirmQty;
						// BaseQty comes from the entry's firm quantity, while total and supply
						// base quantities both come from the copied yield quantity.
						supplyData.BaseTotalQty = (supplyData.BaseSupplyQty = plcobyentry.CopyBaseYieldQty);
					}
					// These assignments follow both branches, so they override any mapped values.
					// A zero yield rate on the first sub-head is read as 100, and First throws if
					// PLSubHeadList is empty.
					supplyData.YieldRate = ((planOrderBillView.PLSubHeadList.First<PlanOrderBillView.PLSubHead>().YieldRate == 0m) ? 100m : planOrderBillView.PLSubHeadList.First<PlanOrderBillView.PLSubHead>().YieldRate);
					supplyData.ComputeId = this.MrpGlobalDataContext.ComputeId;
					// Co-product rows point at the co-product entry id and the FEntityCoby entity
					// key, unlike plan order rows, which leave RelationEntryId empty.
					supplyData.RelationEntryId = plcobyentry.Id.ToString();
					supplyData.RelationInterId = planOrderBillView.Id.ToString();
					supplyData.Priority = this.MrpGlobalDataContext.GetSupplyPriority("PLN_PLANORDER", planOrderBillView.FBillTypeID_Id);
					supplyData.Id = SequentialGuid.NewGuid().ToString("N");
					supplyData.RelationEntityKey = "FEntityCoby";
					// The base supply quantity is converted into the business unit with the
					// material master's rate. All three unit quantities get the same value, so
					// they start equal.
					if (supplyData.BaseUnitID_Id != supplyData.UnitId_Id)
					{
						GetUnitConvertRateArgs getUnitConvertRateArgs = new GetUnitConvertRateArgs();
						getUnitConvertRateArgs.MasterId = materialData.MasterId;
						getUnitConvertRateArgs.SourceUnitId = supplyData.BaseUnitID_Id;
						getUnitConvertRateArgs.DestUnitId = supplyData.UnitId_Id;
						UnitConvert unitConvertRate = AppServiceContext.BDService.GetUnitConvertRate(this.Context, getUnitConvertRateArgs);
						supplyData.TotalQty = (supplyData.SupplyQty = (supplyData.Qty = unitConvertRate.ConvertQty(supplyData.BaseSupplyQty, "")));
					}
					else
					{
						supplyData.TotalQty = (supplyData.SupplyQty = (supplyData.Qty = supplyData.BaseSupplyQty));
					}
					// The date scope is updated after quantities and dates are set, using the
					// co-product material's data.
					MrpDSDataUtil.UpdateSupplyDateScope(this.Context, supplyData.DataEntity, materialData.DataEntity, base.ExtendServiceProvider);
					lstRelativeSupplyData.Add(supplyData.DataEntity);
				}
			}
		}

		private void AddPLDataToDSModel(MrpNetDemandContextGroup demandGroupRow, ref List<DynamicObject> lstRelativeSupplyData)
		{
			// The plan order row can be null when no material data is found. The requirement order
			// row is added without a null check, because CreateSupplyDataRo only returns null when
			// the order is absent.
			if (demandGroupRow.PlanOrderItem != null)
			{
				DynamicObject item = this.CreateSupplyDataPl(demandGroupRow);
				if (item != null)
				{
					lstRelativeSupplyData.Add(item);
				}
			}
			if (demandGroupRow.RequirementOrderItem != null)
			{
				lstRelativeSupplyData.Add(this.CreateSupplyDataRo(demandGroupRow));
			}
		}

		private DynamicObject CreateSupplyDataPl(MrpNetDemandContextGroup demandGroupRow)
		{
			if (demandGroupRow.PlanOrderItem == null)
			{
				return null;
			}
			PlanOrderBillView planOrderBillView = (PlanOrderBillView)demandGroupRow.PlanOrderItem;
			DynamicObject materialData = null;
			// For a supply org, the supply-side material is used; otherwise the order's own
			// material is used. A missing material yields no supply row.
			if (this.MrpGlobalDataContext.IsSupplyOrg(planOrderBillView.SupplyOrgId_Id))
			{
				materialData = this.MrpGlobalDataContext.MaterialDataObject(planOrderBillView.SupplyMaterialId_Id);
			}
			else
			{
				materialData = this.MrpGlobalDataContext.MaterialDataObject(planOrderBillView.MaterialId_Id);
			}
			if (materialData == null)
			{
				return null;
			}
			EntryEntity entryEntity = this.MrpGlobalDataContext.MrpDynamicMetaContainer.MrpCalcMetadata.BusinessInfo.GetEntryEntity("FSupplyEntity");
			SupplyData supplyData = (SupplyData)(entryEntity.DynamicObjectType.CreateInstance() as DynamicObject);
			if (!ListUtils.IsEmpty<FieldMapHandle>(this.PLSupplyFieldMapHandles))
			{
				// The plan order is copied into an MRP plan order view with one added sub-head,
				// and the mapping reads from that copy. Fields assigned after the mapping
				// overwrite whatever it set.
				MrpPlanOrderBillView mrpPlanOrderBillView = (MrpPlanOrderBillView)(this.MrpGlobalDataContext.MrpDynamicMetaContainer.PlanOrderMetadata_Mrp.BusinessInfo.GetDynamicObjectType().CreateInstance() as DynamicObject);
				mrpPlanOrderBillView.PLSubHeadList.AddNew();
				PLNCommonUtil.CopyData(planOrderBillView.DataEntity, mrpPlanOrderBillView.DataEntity, null, true, false, false);
				List<FieldMapHandle> pLSupplyFieldMapHandles = this.PLSupplyFieldMapHandles;
				DynamicObject dataEntity = supplyData.DataEntity;
				DynamicObject planOrderEntity = mrpPlanOrderBillView.DataEntity;
				MrpDataPolicyUtil.DoFieldMapping(pLSupplyFieldMapHandles, dataEntity, planOrderEntity, (string key) => this.GetDynamicFieldValue(key, materialData));
			}
			supplyData.ComputeId = this.MrpGlobalDataContext.ComputeId;
			supplyData.BaseQty = planOrderBillView.BaseFirmQty;
			supplyData.BaseTotalQty = planOrderBillView.PLSubHeadList.First<PlanOrderBillView.PLSubHead>().BaseYieldQty;
			supplyData.YieldRate = ((planOrderBillView.PLSubHeadList.First<PlanOrderBillView.PLSubHead>().YieldRate == 0m) ? 100m : planOrderBillView.PLSubHeadList.First<PlanOrderBillView.PLSubHead>().YieldRate);
			// The supply left after netting is the yield quantity minus all of the group's net
			// demands. Example: yield 100 with net demands 30 and 50 gives 20. A result of zero or
			// less marks the row as a zero row in OnExecuteDataPolicy.
			supplyData.BaseSupplyQty = supplyData.BaseTotalQty - demandGroupRow.MrpNetDemandContextRows.Sum((MrpNetDemandContext p) => p.NetDemandQty);
			supplyData.ExtendControl = 0L;
			supplyData.Id = SequentialGuid.NewGuid().ToString("N");
			supplyData.RelationFormId_Id = "PLN_PLANORDER";
			supplyData.RelationEntryId = string.Empty;
			supplyData.RelationInterId = planOrderBillView.Id.ToString();
			supplyData.RelationBillTypeId = planOrderBillView.FBillTypeID_Id;
			// Owner and supplier are written straight into the entity by property name, after any
			// mapping.
			supplyData.DataEntity["OwnerTypeId"] = planOrderBillView.OwnerTypeId;
			supplyData.DataEntity["OwnerId_Id"] = planOrderBillView.OwnerId_Id;
			supplyData.DataEntity["SupplierId_Id"] = planOrderBillView.SupplierId_Id;
			supplyData.Priority = this.MrpGlobalDataContext.GetSupplyPriority("PLN_PLANORDER", supplyData.RelationBillTypeId);
			MrpDSDataUtil.UpdateSupplyDateScope(this.Context, supplyData.DataEntity, materialData, base.ExtendServiceProvider);
			return supplyData.DataEntity;
		}

		/// <summary>
		/// Unlike the plan order path, no null check on materialData is made here. A row is always
		/// returned when the requirement order exists.
		/// </summary>
		private DynamicObject CreateSupplyDataRo(MrpNetDemandContextGroup demandGroupRow)
		{
			if (demandGroupRow.RequirementOrderItem == null)
			{
				return null;
			}
			RequirementOrderBillView requirementOrderBillView = (RequirementOrderBillView)demandGroupRow.RequirementOrderItem;
			DynamicObject materialData = null;
			if (this.MrpGlobalDataContext.IsSupplyOrg(requirementOrderBillView.SupplyOrgId_Id))
			{
				materialData = this.MrpGlobalDataContext.MaterialDataObject(requirementOrderBillView.SupplyMaterialId_Id);
			}
			else
			{
				materialData = this.MrpGlobalDataContext.MaterialDataObject(requirementOrderBillView.MaterialId_Id);
			}
			EntryEntity entryEntity = this.MrpGlobalDataContext.MrpDynamicMetaContainer.MrpCalcMetadata.BusinessInfo.GetEntryEntity("FSupplyEntity");
			SupplyData supplyData = (SupplyData)(entryEntity.DynamicObjectType.CreateInstance() as DynamicObject);
			if (!ListUtils.IsEmpty<FieldMapHandle>(this.ROSupplyFieldMapHandles))
			{
				List<FieldMapHandle> ros = this.ROSupplyFieldMapHandles;
				DynamicObject dataEntity = supplyData.DataEntity;
				DynamicObject requirementOrderEntity = requirementOrderBillView.DataEntity;
				MrpDataPolicyUtil.DoFieldMapping(ros, dataEntity, requirementOrderEntity, (string key) => this.GetDynamicFieldValue(key, materialData));
			}
			supplyData.ComputeId = this.MrpGlobalDataContext.ComputeId;
			// Requirement orders have no yield step, so the firm quantity is used for both base
			// and total quantity before netting.
			supplyData.BaseQty = requirementOrderBillView.BaseFirmQty;
			supplyData.BaseTotalQty = requirementOrderBillView.BaseFirmQty;
			supplyData.BaseSupplyQty = supplyData.BaseTotalQty - demandGroupRow.MrpNetDemandContextRows.Sum((MrpNetDemandContext p) => p.NetDemandQty);
			supplyData.ExtendControl = 0L;
			supplyData.Id = SequentialGuid.NewGuid().ToString("N");
			supplyData.RelationFormId_Id = "PLN_REQUIREMENTORDER";
			supplyData.RelationEntryId = string.Empty;
			supplyData.RelationInterId = requirementOrderBillView.Id.ToString();
			supplyData.RelationBillTypeId = requirementOrderBillView.FBillTypeID_Id;
			supplyData.Priority = this.MrpGlobalDataContext.GetSupplyPriority("PLN_PLANORDER", supplyData.RelationBillTypeId);
			MrpDSDataUtil.UpdateSupplyDateScope(this.Context, supplyData.DataEntity, materialData, base.ExtendServiceProvider);
			return supplyData.DataEntity;
		}

		/// <summary>
		/// Every transferred demand row is stamped with source code A.
		/// </summary>
		private void UpdataDemandDataSource(DemandData demandRow)
		{
			demandRow.DataSource = 'A'.ToString();
		}

		/// <summary>
		/// Plan order rows get P and requirement order rows get Q. Any other form id, such as a
		/// co-product row mapped from another source, leaves DataSource unchanged.
		/// </summary>
		private void UpdataSupplyDataSource(SupplyData supplyRow)
		{
			string relationFormId_Id = supplyRow.RelationFormId_Id;
			if (relationFormId_Id == null)
			{
				return;
			}
			if (!(relationFormId_Id == "PLN_PLANORDER"))
			{
				if (!(relationFormId_Id == "PLN_REQUIREMENTORDER"))
				{
					return;
				}
				supplyRow.DataSource = 'Q'.ToString();
				return;
			}
			else
			{
				supplyRow.DataSource = 'P'.ToString();
				return;
			}
		}
	}
}
