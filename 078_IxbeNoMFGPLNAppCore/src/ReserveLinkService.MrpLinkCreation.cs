/*
 * Builds weak reservation link entries that tie an MRP demand row to the supply covering it. Each
 * public method reads the "FEntity" entry collection of a reserve link data object, adds or reuses
 * an entry, fills its supply fields and stamps it with the owner's current consume order, then
 * advances that order by one so later links rank after earlier ones. Calculated supply rows go
 * through InitReserveLinkEntryData, which also moves the linked quantity out of the supply row,
 * records the supply for release and creates an adjust row. Requirement orders and plan orders get
 * entries built directly, with fixed priorities and no change to any supply quantity.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Core;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.PLN.MrpEntity;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.MFG.Common.BusinessEntity.ENG;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.Contracts.PLN.Reserve;
using IxbeNo.MFG.PLN.App.MrpModel;
using IxbeNo.MFG.PLN.App.MrpModel.Util;
using System.Collections.Generic;
using System.Linq;
using MrpReserveLinkView = IxbeNo.MFG.Common.BusinessEntity.PLN.MrpModel.MrpReserveLinkView;

namespace IxbeNo.MFG.PLN.App.Core
{
	public partial class ReserveLinkService : IReserveLinkService, IReserveServiceInBusinessFlow
	{
		/// <summary>
		/// Links dLinkQty of one calculated supply row to the demand row. A zero or negative
		/// quantity returns at once with nothing changed. Repeated links from the same supply add
		/// up in one entry: linking 30 and then 20 from one supply leaves a single entry holding
		/// 50.
		/// </summary>
		public IOperationResult CreateMrpReserveLink(Context ctx, MrpRelationLinkData demandLinkRow, DynamicObject supplyRow, decimal dLinkQty, IExtendServiceProvider serviceProvider)
		{
			ReserveOperationResult reserveOperationResult = new ReserveOperationResult();
			((OperationResult)reserveOperationResult).FuncResult = demandLinkRow;
			IOperationResult result;
			if (dLinkQty <= decimal.Zero)
			{
				result = reserveOperationResult;
			}
			else
			{
				MrpGlobalDataContext service = serviceProvider.GetService<MrpGlobalDataContext>();
				MrpMetadataContext service2 = serviceProvider.GetService<MrpMetadataContext>();
				MrpCalcBillView.SupplyData supplyData = (MrpCalcBillView.SupplyData)supplyRow;
				MrpCalcBillView.DemandData demandData = (MrpCalcBillView.DemandData)demandLinkRow.OwnerContext.DemandDataEntity;
				MrpCalcBillView.MaterialData materialData = (MrpCalcBillView.MaterialData)demandLinkRow.OwnerContext.MaterialDataEntity;
				EntryEntity entryEntity = service.MrpDynamicMetaContainer.ReserveLinkMetaData_MRP.BusinessInfo.GetEntryEntity("FEntity");
				MrpReserveLinkView.Entity entity = null;
				DynamicObjectCollection dynamicObjectCollection = null;
				dynamicObjectCollection = entryEntity.DynamicProperty.GetValue<DynamicObjectCollection>(demandLinkRow.ReserveLinkDataEntity);
				// An entry is reused only when form id, inter id, entry id and the weak link type
				// all match. The type is compared as the enum's numeric string from format "D", so
				// an entry of another link type for the same supply is not reused and a new one is
				// created.
				entity = (MrpReserveLinkView.Entity)dynamicObjectCollection.FirstOrDefault((DynamicObject o) => ((MrpReserveLinkView.Entity)o).SupplyFormID_Id == supplyData.RelationFormId_Id && ((MrpReserveLinkView.Entity)o).SupplyInterID == supplyData.RelationInterId && ((MrpReserveLinkView.Entity)o).SupplyEntryID == supplyData.RelationEntryId && ((MrpReserveLinkView.Entity)o).LinkType == Enums.PLN_ReserveModel.Enu_ReserveBuildType.Weak.ToString("D"));
				// When no match was found, entity is null and the helper creates and appends a new
				// entry through the ref parameter, so entity is non-null afterwards.
				this.InitReserveLinkEntryData(ctx, demandLinkRow, supplyData, ref entity, dynamicObjectCollection, ref dLinkQty, serviceProvider);
				// A reused entry has its priority overwritten with the current order. If
				// ConsumeOrder is 4, this entry gets 4 and the next link on this demand gets 5.
				entity.ConsumPriority = demandLinkRow.ConsumeOrder;
				demandLinkRow.IncreaseConsumeOrder(1);
				result = reserveOperationResult;
			}
			return result;
		}

		/// <summary>
		/// Links each item's supply to a substitution. The demand and material come from two
		/// OwnerContext levels up, while the helper receives the level in between as its demand
		/// link row. Entries go into the substitution's own reserve link data, and a null or empty
		/// item list returns at once.
		/// </summary>
		public IOperationResult CreateMrpSubsReserveLink(Context ctx, MrpSubstitutionData mrpSubstitutionData, IEnumerable<MrpReserveLinkInfo> linkItems, IExtendServiceProvider serviceProvider)
		{
			ReserveOperationResult reserveOperationResult = new ReserveOperationResult();
			((OperationResult)reserveOperationResult).FuncResult = mrpSubstitutionData;
			IOperationResult result;
			if (linkItems == null || ListUtils.IsEmpty<MrpReserveLinkInfo>(linkItems))
			{
				result = reserveOperationResult;
			}
			else
			{
				MrpGlobalDataContext service = serviceProvider.GetService<MrpGlobalDataContext>();
				MrpMetadataContext service2 = serviceProvider.GetService<MrpMetadataContext>();
				MrpCalcBillView.DemandData demandData = (MrpCalcBillView.DemandData)mrpSubstitutionData.OwnerContext.OwnerContext.DemandDataEntity;
				MrpCalcBillView.MaterialData materialData = (MrpCalcBillView.MaterialData)mrpSubstitutionData.OwnerContext.OwnerContext.MaterialDataEntity;
				EntryEntity entryEntity = service.MrpDynamicMetaContainer.ReserveLinkMetaData_MRP.BusinessInfo.GetEntryEntity("FEntity");
				MrpReserveLinkView.Entity entity = null;
				DynamicObjectCollection dynamicObjectCollection = entryEntity.DynamicProperty.GetValue<DynamicObjectCollection>(mrpSubstitutionData.ReserveLinkDataEntity);
				BomView.TreeEntity treeEntity = null;
				// The BOM entry row exists only when substitute material info is present. Without
				// it, each entry keeps the demand material's base unit that the helper sets.
				if (mrpSubstitutionData.SubsMtrlDataInfo != null)
				{
					treeEntity = (BomView.TreeEntity)mrpSubstitutionData.SubsMtrlDataInfo.BomEntryRow;
				}
				foreach (MrpReserveLinkInfo mrpReserveLinkInfo in linkItems)
				{
					// Each item's supply quantity is rounded with the RoundUp mode to the
					// precision of the demand material's base unit before it is linked.
					decimal dLinkQty = MrpNetCalcUtil.RoundQty(mrpReserveLinkInfo.BaseSupplyQty, materialData.BaseUnitID.Precision, BOSEnums.Enu_RoundType.RoundUp.ToString("D"));
					// The entry variable is reset to null for each item, so every item creates
					// its own entry for its own supply row.
					entity = null;
					this.InitReserveLinkEntryData(ctx, mrpSubstitutionData.OwnerContext, (MrpCalcBillView.SupplyData)mrpReserveLinkInfo.SupplyDataEntity, ref entity, dynamicObjectCollection, ref dLinkQty, serviceProvider);
					// Items take successive consume orders from the substitution data, in the
					// order the enumeration yields them.
					entity.ConsumPriority = mrpSubstitutionData.ConsumeOrder;
					mrpSubstitutionData.IncreaseConsumeOrder(1);
					if (treeEntity != null)
					{
						// This runs after the helper has set the supply unit, so the BOM child's
						// base unit replaces the demand material's unit.
						entity.BaseSupplyUnitID_Id = treeEntity.ChildBaseUnitID_Id;
					}
				}
				result = reserveOperationResult;
			}
			return result;
		}

		/// <summary>
		/// Creates a weak entry when entryData is null, or refreshes the given one. It then copies
		/// the supply attributes and moves dLinkQty from the supply row into the entry. With a
		/// supply of 100 and a link of 30, a new entry ends at 30 and the supply row drops to 70.
		/// Adding 30 to an existing entry of 20 would give 50.
		/// </summary>
		private void InitReserveLinkEntryData(Context ctx, MrpRelationLinkData demandLinkRow, MrpCalcBillView.SupplyData supplyRowView, ref MrpReserveLinkView.Entity entryData, DynamicObjectCollection reserveLinkEntryData, ref decimal dLinkQty, IExtendServiceProvider serviceProvider)
		{
			MrpGlobalDataContext service = serviceProvider.GetService<MrpGlobalDataContext>();
			MrpCalcBillView.DemandData demandData = (MrpCalcBillView.DemandData)demandLinkRow.OwnerContext.DemandDataEntity;
			MrpCalcBillView.MaterialData materialData = (MrpCalcBillView.MaterialData)demandLinkRow.OwnerContext.MaterialDataEntity;
			if (entryData == null)
			{
				// The entry is created from the collection's item type so it has that collection's
				// fields, and it is appended before any field is filled.
				entryData = (MrpReserveLinkView.Entity)(reserveLinkEntryData.DynamicCollectionItemPropertyType.CreateInstance() as DynamicObject);
				reserveLinkEntryData.Add((DynamicObject)entryData);
				entryData.EntryPkId = SequentialGuid.NewGuid().ToString("N");
				entryData.SupplyFormID_Id = supplyRowView.RelationFormId_Id;
				entryData.SupplyInterID = supplyRowView.RelationInterId;
				entryData.SupplyEntryID = supplyRowView.RelationEntryId;
				entryData.SupplyBillNO = supplyRowView.RelationBillNo;
				// A new entry starts at zero so the addition at the end leaves exactly the linked
				// quantity.
				entryData.BaseSupplyQty = decimal.Zero;
				entryData.LinkType = Enums.PLN_ReserveModel.Enu_ReserveBuildType.Weak.ToString("D");
				entryData.GenerateId = service.ComputeId;
			}
			// The unit comes from the demand's material, not from the supply row.
			entryData.BaseSupplyUnitID_Id = materialData.BaseUnitID_Id;
			entryData.SupplyEntityKey = supplyRowView.RelationEntityKey;
			entryData.SupplyDate = supplyRowView.SupplyDate;
			entryData.SupplyMaterialID_Id = supplyRowView.MaterialId_Id;
			entryData.SupplyOrgId_Id = supplyRowView.SupplyOrgId_Id;
			entryData.SupplyPriority = supplyRowView.Priority;
			entryData.SupplyStockID_Id = supplyRowView.StockId_Id;
			entryData.SupplyStockLocID_Id = supplyRowView.StockLocId_Id;
			entryData.SupplyLot_Id = supplyRowView.Lot_Id;
			entryData.SupplyLot_Text = supplyRowView.Lot_Text;
			entryData.SupplyMtoNO = supplyRowView.MtoNo;
			entryData.SupplyBomID_Id = supplyRowView.BomId_Id;
			entryData.SupplyAuxpropID_Id = supplyRowView.AuxPropId_Id;
			// A yield rate of zero is stored as 100.
			entryData.YieldRate = ((supplyRowView.YieldRate == decimal.Zero) ? 100m : supplyRowView.YieldRate);
			// The key is regenerated on every call, so a reused entry gets a new key and a new
			// entry's key set above is replaced.
			entryData.EntryPkId = SequentialGuid.NewGuid().ToString("N");
			// A release record for the supply identity is added on every call, including repeated
			// links to the same supply.
			service.ReleaseRowInfos.Add(new ReleaseRowInfo(supplyRowView.RelationFormId_Id, supplyRowView.RelationInterId, supplyRowView.RelationEntryId));
			// The adjust row is created before the quantities change, with the pre-link supply
			// quantity and the entry's underlying data entity.
			MrpAdjustUtil.CreateAdjustRow(supplyRowView, service, demandLinkRow, dLinkQty, entryData.DataEntity);
			entryData.BaseSupplyQty += dLinkQty;
			supplyRowView.BaseSupplyQty -= dLinkQty;
		}

		/// <summary>
		/// Links a requirement order as whole-order supply with an empty entry id. The guard tests
		/// the demand's base quantity, not dLinkQty. A new entry is always appended, and no supply
		/// quantity is deducted here.
		/// </summary>
		public IOperationResult CreateMrpReserveLinkByRO(Context ctx, MrpRelationLinkData demandlinkrow, DynamicObject requirementOrderData, decimal dLinkQty, IExtendServiceProvider serviceProvider)
		{
			ReserveOperationResult reserveOperationResult = new ReserveOperationResult();
			((OperationResult)reserveOperationResult).FuncResult = demandlinkrow;
			MrpCalcBillView.DemandData demandData = (MrpCalcBillView.DemandData)demandlinkrow.OwnerContext.DemandDataEntity;
			IOperationResult result;
			if (demandData.BaseDemandQty <= decimal.Zero)
			{
				result = reserveOperationResult;
			}
			else
			{
				MrpCalcBillView.MaterialData materialData = (MrpCalcBillView.MaterialData)demandlinkrow.OwnerContext.MaterialDataEntity;
				MrpGlobalDataContext service = serviceProvider.GetService<MrpGlobalDataContext>();
				MrpMetadataContext service2 = serviceProvider.GetService<MrpMetadataContext>();
				EntryEntity entryEntity = service.MrpDynamicMetaContainer.ReserveLinkMetaData_MRP.BusinessInfo.GetEntryEntity("FEntity");
				DynamicObjectCollection dynamicObjectCollection = entryEntity.DynamicProperty.GetValue<DynamicObjectCollection>(demandlinkrow.ReserveLinkDataEntity);
				RequirementOrderBillView requirementOrderBillView = (RequirementOrderBillView)requirementOrderData;
				MrpReserveLinkView.Entity entity = (MrpReserveLinkView.Entity)(dynamicObjectCollection.DynamicCollectionItemPropertyType.CreateInstance() as DynamicObject);
				dynamicObjectCollection.Add((DynamicObject)entity);
				entity.SupplyFormID_Id = requirementOrderBillView.FFormId;
				entity.SupplyInterID = requirementOrderBillView.Id.ToString();
				entity.SupplyEntryID = string.Empty;
				entity.SupplyBillNO = requirementOrderBillView.BillNo;
				entity.BaseSupplyQty = dLinkQty;
				entity.BaseSupplyUnitID_Id = requirementOrderBillView.BaseUnitId_Id;
				entity.SupplyDate = requirementOrderBillView.FirmFinishDate;
				entity.SupplyMaterialID_Id = requirementOrderBillView.MaterialId_Id;
				entity.SupplyOrgId_Id = requirementOrderBillView.SupplyOrgId_Id;
				// Requirement orders get a fixed supply priority of 25, against 30 for plan orders
				// below.
				entity.SupplyPriority = 25L;
				entity.SupplyMtoNO = requirementOrderBillView.MtoNo;
				entity.SupplyBomID_Id = requirementOrderBillView.BomId_Id;
				entity.SupplyAuxpropID_Id = requirementOrderBillView.AuxPropId_Id;
				// The yield rate is fixed at 100 instead of being read from the order.
				entity.YieldRate = 100m;
				entity.EntryPkId = SequentialGuid.NewGuid().ToString("N");
				entity.LinkType = Enums.PLN_ReserveModel.Enu_ReserveBuildType.Weak.ToString("D");
				entity.GenerateId = service.ComputeId;
				entity.ConsumPriority = demandlinkrow.ConsumeOrder;
				demandlinkrow.IncreaseConsumeOrder(1);
				result = reserveOperationResult;
			}
			return result;
		}

		/// <summary>
		/// Links a plan order as whole-order supply, in the same way as the requirement order
		/// variant, with a new entry each call and no deduction from any supply quantity.
		/// </summary>
		public IOperationResult CreateMrpReserveLinkByPL(Context ctx, MrpRelationLinkData demandLinkRow, DynamicObject planOrderData, decimal dLinkQty, IExtendServiceProvider serviceProvider)
		{
			ReserveOperationResult reserveOperationResult = new ReserveOperationResult();
			((OperationResult)reserveOperationResult).FuncResult = demandLinkRow;
			MrpCalcBillView.DemandData demandData = (MrpCalcBillView.DemandData)demandLinkRow.OwnerContext.DemandDataEntity;
			IOperationResult result;
			if (demandData.BaseDemandQty <= decimal.Zero)
			{
				result = reserveOperationResult;
			}
			else
			{
				MrpCalcBillView.MaterialData materialData = (MrpCalcBillView.MaterialData)demandLinkRow.OwnerContext.MaterialDataEntity;
				MrpGlobalDataContext service = serviceProvider.GetService<MrpGlobalDataContext>();
				MrpMetadataContext service2 = serviceProvider.GetService<MrpMetadataContext>();
				EntryEntity entryEntity = service.MrpDynamicMetaContainer.ReserveLinkMetaData_MRP.BusinessInfo.GetEntryEntity("FEntity");
				DynamicObjectCollection dynamicObjectCollection = entryEntity.DynamicProperty.GetValue<DynamicObjectCollection>(demandLinkRow.ReserveLinkDataEntity);
				PlanOrderBillView planOrderBillView = (PlanOrderBillView)planOrderData;
				MrpReserveLinkView.Entity entity = (MrpReserveLinkView.Entity)(dynamicObjectCollection.DynamicCollectionItemPropertyType.CreateInstance() as DynamicObject);
				dynamicObjectCollection.Add((DynamicObject)entity);
				entity.SupplyFormID_Id = planOrderBillView.FFormId;
				entity.SupplyInterID = planOrderBillView.Id.ToString();
				entity.SupplyEntryID = string.Empty;
				entity.SupplyBillNO = planOrderBillView.BillNo;
				entity.BaseSupplyQty = dLinkQty;
				entity.BaseSupplyUnitID_Id = planOrderBillView.BaseUnitId_Id;
				entity.SupplyDate = planOrderBillView.FirmFinishDate;
				entity.SupplyMaterialID_Id = planOrderBillView.MaterialId_Id;
				entity.SupplyOrgId_Id = planOrderBillView.SupplyOrgId_Id;
				entity.SupplyPriority = 30L;
				entity.SupplyMtoNO = planOrderBillView.MtoNo;
				entity.SupplyBomID_Id = planOrderBillView.BomId_Id;
				entity.SupplyAuxpropID_Id = planOrderBillView.AuxPropId_Id;
				// The yield rate comes from the first sub-head, and zero is stored as 100. First
				// throws InvalidOperationException when PLSubHeadList is empty, so the list must
				// have at least one element.
				entity.YieldRate = ((planOrderBillView.PLSubHeadList.First<PlanOrderBillView.PLSubHead>().YieldRate == decimal.Zero) ? 100m : planOrderBillView.PLSubHeadList.First<PlanOrderBillView.PLSubHead>().YieldRate);
				entity.EntryPkId = SequentialGuid.NewGuid().ToString("N");
				entity.LinkType = Enums.PLN_ReserveModel.Enu_ReserveBuildType.Weak.ToString("D");
				entity.GenerateId = service.ComputeId;
				entity.ConsumPriority = demandLinkRow.ConsumeOrder;
				demandLinkRow.IncreaseConsumeOrder(1);
				result = reserveOperationResult;
			}
			return result;
		}

		/// <summary>
		/// Delegates to the four-argument overload, with null for its last argument.
		/// </summary>
		public IOperationResult GrabMrpReserveLink(Context ctx, MrpRelationLinkData demandLinkRow, IExtendServiceProvider serviceProvider)
		{
			return this.GrabMrpReserveLink(ctx, demandLinkRow, serviceProvider, null);
		}
	}
}
