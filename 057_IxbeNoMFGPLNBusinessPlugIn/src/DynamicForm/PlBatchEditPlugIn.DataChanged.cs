/*
 * Reacts to edits in the batch grid of plan orders (the FBatchEntity rows) and keeps dependent row
 * fields in line. The main path is DataChanged. A change to the base firm quantity rescales the
 * co-product rows of the cached bill. A change to the material refills the planner and buyer, and
 * a change to the release type moves the owner between the supply org and the demand org.
 * Flex-field events save the auxiliary property before the picker opens, then reset the BOM after
 * a submit that changed it. Grid column order and widths come from the user's saved parameters,
 * with a fixed default order as fallback.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ConvertElement.ServiceArgs;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.BD.ServiceHelper;
using IxbeNo.Core.BD;
using IxbeNo.Core.BD.ServiceArgs;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.BizService.ServiceExpr;
using IxbeNo.Core.MFG.EnumConst;
using static IxbeNo.Core.MFG.EnumConst.Enums;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.BusinessCommon.BillPlugIn.Common;
using IxbeNo.MFG.Common.BusinessEntity.ENG;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.ENG;
using IxbeNo.MFG.ServiceHelper.PLN;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm
{
	public partial class PlBatchEditPlugIn : AbstractBatchEditPlugin
	{
		/// <summary>
		/// Recomputes the planned finish date from the planned start date through the work calendar
		/// of the production department, forward in time. The lead time comes from the material and
		/// base suggested quantity. A copied row first gets today's date as its start. Rows whose
		/// demand org differs from their supply org are left alone.
		/// </summary>
		private void ResetPlanFinishDateSingleOrg(DynamicObject dynamicObject)
		{
			if (this.OperationNumber.Equals("CopyEntryRow"))
			{
				Field field = base.MyBusinessInfo.GetField("FPlanStartDate");
				// The round trip through ToShortDateString keeps only the date part, so the start
				// is today at midnight.
				DateTime dateTime = Convert.ToDateTime(TimeServiceHelper.GetSystemDateTime(this.View.Context).ToShortDateString());
				this.View.Model.SetValue(field, dynamicObject, dateTime);
			}
			bool crossesOrgs = ((PlanOrderBillView)dynamicObject).DemandOrgId_Id != ((PlanOrderBillView)dynamicObject).SupplyOrgId_Id;
			if (!crossesOrgs)
			{
				// The calculation service is built once and then cached in the field for later
				// rows; the same setup serves every call.
				bool noSingleOrgCalcService = this.planWorkCalendarCalcServiceSingleOrg == null;
				if (noSingleOrgCalcService)
				{
					this.planWorkCalendarCalcServiceSingleOrg = MFGFormBusinessUtil.CreateDateCalcWithWorkCalService(base.Context, new DateCalcByCalendarExpr
					{
						DstDateFieldKey = "FPlanFinishDate",
						SrcDateFieldKey = "FPlanStartDate",
						IsForwardCalc = true,
						CalRefIdFieldKey = "FPrdDeptId",
						CalRefIdFieldType = Enu_CalendarOwnerLayerType.United,
						MainOrgFieldKey = "FSupplyOrgId",
						MaterialFieldKey = "FMaterialId",
						BaseQtyFieldKey = "FBaseSugQty",
						IgnoreQCLead = true
					});
				}
				FormBusinessServiceUtil.InvokeService(this.View, dynamicObject, this.planWorkCalendarCalcServiceSingleOrg, "FBatchEntity", dynamicObject, 0);
			}
		}

		/// <summary>
		/// Does the same as the planned-date reset, but for the firm start and finish dates. It
		/// uses the supply material and base firm quantity and has no demand/supply org check, so
		/// every row is recalculated.
		/// </summary>
		private void ResetFirmFinishDate(DynamicObject dynamicObject)
		{
			if (this.OperationNumber.Equals("CopyEntryRow"))
			{
				Field field = base.MyBusinessInfo.GetField("FFirmStartDate");
				DateTime dateTime = Convert.ToDateTime(TimeServiceHelper.GetSystemDateTime(this.View.Context).ToShortDateString());
				this.View.Model.SetValue(field, dynamicObject, dateTime);
			}
			bool noFirmCalcService = this.firmWorkCalendarCalcService == null;
			if (noFirmCalcService)
			{
				this.firmWorkCalendarCalcService = MFGFormBusinessUtil.CreateDateCalcWithWorkCalService(base.Context, new DateCalcByCalendarExpr
				{
					DstDateFieldKey = "FFirmFinishDate",
					SrcDateFieldKey = "FFirmStartDate",
					IsForwardCalc = true,
					CalRefIdFieldKey = "FPrdDeptId",
					CalRefIdFieldType = Enu_CalendarOwnerLayerType.United,
					MainOrgFieldKey = "FSupplyOrgId",
					MaterialFieldKey = "FSupplyMaterialId",
					BaseQtyFieldKey = "FBaseFirmQty",
					IgnoreQCLead = true
				});
			}
			FormBusinessServiceUtil.InvokeService(this.View, dynamicObject, this.firmWorkCalendarCalcService, "FBatchEntity", dynamicObject, 0);
		}

		/// <summary>
		/// Joins two filter fragments with the given operator, dropping a blank side. For example
		/// ("A=1", "B=2", "AND") gives "A=1 AND B=2", and ("A=1", " ", "AND") gives "A=1". When
		/// both are blank, the second argument is returned unchanged.
		/// </summary>
		private string SqlConnect(string strFilter1, string strFilter2, string oper)
		{
			string result;
			if (string.IsNullOrWhiteSpace(strFilter1))
			{
				result = strFilter2;
			}
			else
			{
				bool secondFilterBlank = string.IsNullOrWhiteSpace(strFilter2);
				if (secondFilterBlank)
				{
					result = strFilter1;
				}
				else
				{
					result = strFilter1 + " " + oper + " " + strFilter2;
				}
			}
			return result;
		}

		/// <summary>
		/// Converts the quantity stored under soucrceOrmName from the row's unit to its base unit,
		/// using the material master's conversion rate, and writes it to the field destKeyName. It
		/// is skipped for copied rows and for rows without a material.
		/// </summary>
		private void QtyUnitConvert(DynamicObject dynamicObject, string soucrceOrmName, string destKeyName)
		{
			if (!this.OperationNumber.Equals("CopyEntryRow"))
			{
				PlanOrderBillView planOrderBillView = (PlanOrderBillView)dynamicObject;
				PlanOrderBillView.MATERIAL material = planOrderBillView.MaterialId;
				bool noMaterial = ObjectUtils.IsNullOrEmpty(material);
				if (!noMaterial)
				{
					UnitConvert unitConvert = null;
					GetUnitConvertRateArgs getUnitConvertRateArgs = new GetUnitConvertRateArgs();
					getUnitConvertRateArgs.MasterId = material.MsterID;
					getUnitConvertRateArgs.SourceUnitId = planOrderBillView.UnitID_Id;
					getUnitConvertRateArgs.DestUnitId = planOrderBillView.BaseUnitId_Id;
					unitConvert = UnitConvertServiceHelper.GetUnitConvertRate(base.Context, getUnitConvertRateArgs);
					decimal num = Convert.ToDecimal(dynamicObject[soucrceOrmName]);
					decimal value = unitConvert.ConvertQty(num, "");
					Field field = base.MyBusinessInfo.GetField(destKeyName);
					this.View.Model.SetValue(field, dynamicObject, value);
				}
			}
		}

		/// <summary>
		/// Chooses a branch by the changed field's key. FBaseFirmQty rescales co-products and
		/// returns. FUnitId falls past the inner checks to set unitIdChanged. FMaterialId refills
		/// planner and buyer. FReleaseType adjusts the owner. Any other key returns at once.
		/// </summary>
		public override void DataChanged(DataChangedEventArgs e)
		{
			base.DataChanged(e);
			string key;
			if ((key = e.Field.Key) != null)
			{
				if (!(key == "FBaseFirmQty"))
				{
					if (!(key == "FUnitId"))
					{
						if (!(key == "FMaterialId"))
						{
							if (!(key == "FReleaseType"))
							{
								return;
							}
							// The owner rule works on the current grid row. When no owner is set
							// yet, any release type other than "4" fills in the supply org. When
							// an owner exists, switching to "4" sets the demand org, and switching
							// away from "4" restores the supply org. Other changes keep the owner.
							string text = Convert.ToString(e.NewValue).Trim();
							int entryCurrentRowIndex = this.View.Model.GetEntryCurrentRowIndex("FBatchEntity");
							long value = MFGBillUtil.GetValue<long>(this.View.Model, "FOwnerId", entryCurrentRowIndex, 0L, null);
							long rowSupplyOrgId = MFGBillUtil.GetValue<long>(this.View.Model, "FSupplyOrgId", entryCurrentRowIndex, 0L, null);
							long rowDemandOrgId = MFGBillUtil.GetValue<long>(this.View.Model, "FDemandOrgId", entryCurrentRowIndex, 0L, null);
							if (value == 0L)
							{
								bool newTypeNotFour = text != "4";
								if (newTypeNotFour)
								{
									this.View.Model.SetValue("FOwnerId", rowSupplyOrgId, entryCurrentRowIndex);
								}
							}
							else
							{
								string oldReleaseType = Convert.ToString(e.OldValue).Trim();
								bool newTypeIsFour = text == "4";
								if (newTypeIsFour)
								{
									this.View.Model.SetValue("FOwnerId", rowDemandOrgId, entryCurrentRowIndex);
								}
								else
								{
									bool oldTypeWasFour = oldReleaseType == "4";
									if (oldTypeWasFour)
									{
										this.View.Model.SetValue("FOwnerId", rowSupplyOrgId, entryCurrentRowIndex);
									}
								}
							}
							return;
						}
						this.SetPlanerId(e.Row);
						this.SetPurcherId(e.Row);
						return;
					}
				}
				else
				{
					// The row is taken by e.Row from the entity data, so the co-product rescale
					// uses the old and new values carried by the event.
					Entity entity = base.MyBusinessInfo.GetEntity("FBatchEntity");
					DynamicObjectCollection entityDataObject = this.View.Model.GetEntityDataObject(entity);
					DynamicObject row = entityDataObject[e.Row];
					this.ResetCobyQtyFromBaseFirmQty(row, e);
					return;
				}
				// Reached only for FUnitId, because the FBaseFirmQty branch returns before this
				// point.
				this.unitIdChanged = true;
			}
		}

		/// <summary>
		/// Takes the planner from the first MaterialPlan entry of the row's material. If that
		/// planner id is 0, it falls back to the current user's operator of type "JHY" in the row's
		/// supply org. A row without a material gets planner 0.
		/// </summary>
		private void SetPlanerId(int rowIndex)
		{
			DynamicObject value = MFGBillUtil.GetValue<DynamicObject>(this.View.Model, "FMaterialId", rowIndex, null, null);
			if (ObjectUtils.IsNullOrEmpty(value))
			{
				this.View.Model.SetValue("FPlanerId", 0, rowIndex);
			}
			else
			{
				DynamicObjectCollection dynamicObjectCollection = value["MaterialPlan"] as DynamicObjectCollection;
				DynamicObject dynamicObject = dynamicObjectCollection.FirstOrDefault<DynamicObject>();
				bool noMaterialPlaner = Convert.ToInt64(dynamicObject["PlanerID_Id"]) == 0L;
				if (noMaterialPlaner)
				{
					long planerSupplyOrgId = MFGBillUtil.GetValue<long>(this.Model, "FSupplyOrgId", rowIndex, 0L, null);
					long userOperatorId = StaffServiceHelper.GetUserOperatorId(base.Context, base.Context.UserId, planerSupplyOrgId, "JHY");
					this.View.Model.SetValue("FPlanerId", userOperatorId, rowIndex);
				}
				else
				{
					this.View.Model.SetValue("FPlanerId", Convert.ToInt64(dynamicObject["PlanerID_Id"]), rowIndex);
				}
			}
		}

		/// <summary>
		/// Takes the buyer from the first MaterialPurchase entry of the row's material, with 0 when
		/// that entry has no purchaser id. A row without a material gets buyer 0.
		/// </summary>
		private void SetPurcherId(int rowIndex)
		{
			DynamicObject value = MFGBillUtil.GetValue<DynamicObject>(this.View.Model, "FMaterialId", rowIndex, null, null);
			if (!ObjectUtils.IsNullOrEmpty(value))
			{
				DynamicObjectCollection dynamicObjectCollection = value.GetDynamicValue<DynamicObjectCollection>("MaterialPurchase", null);
				DynamicObject firstPurchase = dynamicObjectCollection.FirstOrDefault<DynamicObject>();
				this.Model.SetValue("FBuyerId", firstPurchase.GetDynamicValue("PurchaserId_Id", 0L), rowIndex);
			}
			else
			{
				this.Model.SetValue("FBuyerId", 0, rowIndex);
			}
		}

		/// <summary>
		/// Runs before the auxiliary property picker opens, so the old value can be compared after
		/// a submit.
		/// </summary>
		public override void BeforeFlexSelect(BeforeFlexSelectEventArgs e)
		{
			base.BeforeFlexSelect(e);
			if (StringUtils.EqualsIgnoreCase(e.FieldKey, "FAuxPropId"))
			{
				this.BeforeAuxPropChanged(e.Row);
			}
		}

		/// <summary>
		/// Only a submitted picker on FAuxPropId leads to the BOM check; a cancelled picker changes
		/// nothing.
		/// </summary>
		public override void AfterShowFlexForm(AfterShowFlexFormEventArgs e)
		{
			base.AfterShowFlexForm(e);
			if (e.Result == AfterShowFlexFormEventArgs.FormResult.Submit && StringUtils.EqualsIgnoreCase(e.FlexField.Key, "FAuxPropId"))
			{
				this.AfterAuxPropChanged(e.Row);
			}
		}

		/// <summary>
		/// Records the row's current auxiliary property in LastAuxPropIdMaps, keyed by the row's
		/// Id. Rows whose Id reads as 0 share a single entry.
		/// </summary>
		private void BeforeAuxPropChanged(int rowIndex)
		{
			EntryEntity entryEntity = base.MyBusinessInfo.GetEntryEntity("FBatchEntity");
			DynamicObjectCollection entityDataObject = this.View.Model.GetEntityDataObject(entryEntity);
			DynamicObject row = entityDataObject[rowIndex];
			long beforeRowId = row.GetDynamicValue("Id", 0L);
			long beforeAuxPropId = row.GetDynamicValue("AuxPropId_Id", 0L);
			this.LastAuxPropIdMaps[beforeRowId] = beforeAuxPropId;
		}

		/// <summary>
		/// When the submitted auxiliary property differs from the recorded one, or none was
		/// recorded, it clears FBomId and looks up the default main-use BOM. The lookup uses the
		/// material master, which is the first element of the returned array, the supply org and
		/// the new auxiliary property.
		/// </summary>
		private void AfterAuxPropChanged(int rowIndex)
		{
			EntryEntity entryEntity = base.MyBusinessInfo.GetEntryEntity("FBatchEntity");
			DynamicObjectCollection entityDataObject = this.View.Model.GetEntityDataObject(entryEntity);
			DynamicObject row = entityDataObject[rowIndex];
			long afterRowId = row.GetDynamicValue("Id", 0L);
			long newAuxPropId = row.GetDynamicValue("AuxPropId_Id", 0L);
			long num = 0L;
			if (!(this.LastAuxPropIdMaps.TryGetValue(afterRowId, out num) && num == newAuxPropId))
			{
				this.View.Model.SetValue("FBomId", 0, rowIndex);
				long currentBomId = row.GetDynamicValue("BomId_Id", 0L);
				long auxMaterialId = row.GetDynamicValue("MaterialId_Id", 0L);
				long auxSupplyOrgId = row.GetDynamicValue("SupplyOrgId_Id", 0L);
				long[] materialMasterAndUserOrgId = MaterialServiceHelper.GetMaterialMasterAndUserOrgId(base.Context, auxMaterialId);
				long defaultBomKey = BOGaldeRoHelper.GetDefaultBomKey(this.View.Context, materialMasterAndUserOrgId[0], auxSupplyOrgId, newAuxPropId, Enu_BOMUse.BD_MAIN);
				// The default key is written only when it differs from the row's BomId_Id as read
				// after the clearing call.
				bool defaultBomDiffers = defaultBomKey != currentBomId;
				if (defaultBomDiffers)
				{
					this.View.Model.SetValue("FBomId", defaultBomKey, rowIndex);
				}
				// Storing the new value makes a later submit with the same property a no-op.
				this.LastAuxPropIdMaps[afterRowId] = newAuxPropId;
			}
		}

		/// <summary>
		/// Builds a SQL filter fragment for BOM lookup. With no supply material it gives "
		/// FMATERIALID = 0 ". With approved BOMs for the master, supply org and auxiliary property,
		/// for example ids 101 and 102, it gives " FID IN (101,102) ". Otherwise it gives " FID = 0
		/// ".
		/// </summary>
		private string GetBomIdFilterForAux(int rowIndex)
		{
			string result = string.Empty;
			EntryEntity entryEntity = base.MyBusinessInfo.GetEntryEntity("FBatchEntity");
			DynamicObjectCollection entityDataObject = this.View.Model.GetEntityDataObject(entryEntity);
			DynamicObject row = entityDataObject[rowIndex];
			DynamicObject supplyMaterial = row.GetDynamicValue<DynamicObject>("SupplyMaterialId", null);
			long supplyMaterialId = row.GetDynamicValue("SupplyMaterialId_Id", 0L);
			if (supplyMaterial == null)
			{
				result = string.Format(" FMATERIALID = {0} ", 0);
			}
			else
			{
				long supplyMasterId = supplyMaterial.GetDynamicValue("msterID", 0L);
				long filterSupplyOrgId = row.GetDynamicValue("SupplyOrgId_Id", 0L);
				long filterAuxPropId = row.GetDynamicValue("AuxPropId_Id", 0L);
				List<long> approvedBomIdByOrgId = BOGaldeRoHelper.GetApprovedBomIdByOrgId(this.View.Context, supplyMasterId, filterSupplyOrgId, filterAuxPropId);
				bool hasApprovedBoms = !ListUtils.IsEmpty<long>(approvedBomIdByOrgId);
				if (hasApprovedBoms)
				{
					result = string.Format(" FID IN ({0}) ", string.Join<long>(",", approvedBomIdByOrgId));
				}
				else
				{
					result = string.Format(" FID = {0} ", 0);
				}
			}
			return result;
		}

		/// <summary>
		/// Rescales the co-product rows (PLCOBYENTRY) of the bill cached under this row's Id, in
		/// proportion to the change of the base firm quantity. Rows with no Id, bills not in
		/// BillDataCache, and bills without co-product rows are left unchanged.
		/// </summary>
		private void ResetCobyQtyFromBaseFirmQty(DynamicObject dynamicObject, DataChangedEventArgs e)
		{
			if (!(dynamicObject["Id"] == null))
			{
				long num = Convert.ToInt64(dynamicObject["Id"].ToString());
				DynamicObject cachedBill;
				bool notCached = !base.BillDataCache.TryGetValue(num, out cachedBill);
				if (!notCached)
				{
					DynamicObjectCollection dynamicObjectCollection = cachedBill["PLCOBYENTRY"] as DynamicObjectCollection;
					bool noCobyRows = ListUtils.IsEmpty<DynamicObject>(dynamicObjectCollection);
					if (!noCobyRows)
					{
						// These fields come from TargetBusinessInfo because the values are written
						// to the cached bill's co-product rows, not to the batch grid.
						Field baseCobyQtyField = base.TargetBusinessInfo.GetField("FBaseFirmQtyCoby");
						Field cobyQtyField = base.TargetBusinessInfo.GetField("FFirmQtyCoby");
						decimal d = Convert.ToDecimal(e.OldValue);
						decimal d2 = Convert.ToDecimal(e.NewValue);
						decimal d3 = new decimal(0);
						DynamicObject cobyMaterial = null;
						foreach (DynamicObject current in dynamicObjectCollection)
						{
							long cobyMaterialId = Convert.ToInt64(current["MaterialId_Id"]);
							cobyMaterial = (current["MaterialId"] as DynamicObject);
							decimal d4 = Convert.ToDecimal(current["BaseFirmQty"]);
							// With an old quantity of zero there is nothing to scale from, so the
							// co-product base quantity comes from the row's own ratio, e.g.
							// CobyBaseQty 2 over KeyBaseQty 10 with a new quantity of 50 gives 10.
							// A KeyBaseQty of zero gives no ratio, and the row gets 0.
							bool oldQtyIsZero = d == new decimal(0);
							if (oldQtyIsZero)
							{
								decimal d5 = Convert.ToDecimal(current["KeyBaseQty"]);
								decimal cobyBaseQty = Convert.ToDecimal(current["CobyBaseQty"]);
								d3 = d5 == new decimal(0) ? new decimal(0) : cobyBaseQty / d5 * d2;
							}
							else
							{
								// Proportional scaling: an old quantity of 100, a new one of 150
								// and a co-product base quantity of 20 give 150 / 100 * 20 = 30.
								d3 = d2 / d * d4;
							}
							// The new base quantity is converted back to the co-product row's own
							// unit, using that material's rate, so both quantities stay
							// consistent.
							GetUnitConvertRateArgs getUnitConvertRateArgs = new GetUnitConvertRateArgs();
							getUnitConvertRateArgs.MaterialId = cobyMaterialId;
							getUnitConvertRateArgs.MasterId = Convert.ToInt64(cobyMaterial["msterID"]);
							getUnitConvertRateArgs.SourceUnitId = Convert.ToInt64(current["BaseUnitID_Id"]);
							getUnitConvertRateArgs.DestUnitId = Convert.ToInt64(current["UnitID_Id"]);
							UnitConvert unitConvertRate = UnitConvertServiceHelper.GetUnitConvertRate(base.Context, getUnitConvertRateArgs);
							decimal value = unitConvertRate.ConvertQty(d3, "");
							this.View.Model.SetValue(baseCobyQtyField, current, d3);
							this.View.Model.SetValue(cobyQtyField, current, value);
						}
					}
				}
			}
		}

		/// <summary>
		/// Returns (field key, caption, width) for each column entry in the user's saved
		/// parameters. It returns an empty list when nothing is saved, and then the caller keeps
		/// its own layout.
		/// </summary>
		public override List<Tuple<string, string, int>> GetFieldShowParam()
		{
			List<Tuple<string, string, int>> result = new List<Tuple<string, string, int>>();
			DynamicObject userParaSetting = this.GetUserParaSetting();
			if (!ObjectUtils.IsNullOrEmpty(userParaSetting))
			{
				DynamicObjectCollection dynamicObjectCollection = userParaSetting.GetDynamicValue<DynamicObjectCollection>("Entity", null);
				bool hasFieldSettings = !ListUtils.IsEmpty<DynamicObject>(dynamicObjectCollection);
				if (hasFieldSettings)
				{
					result = (from s in dynamicObjectCollection
					select new Tuple<string, string, int>(s.GetDynamicValue<string>("FieldKey", null), s.GetDynamicValue<string>("FieldName", null), s.GetDynamicValue<int>("FieldWidth", 0))).ToList<Tuple<string, string, int>>();
				}
			}
			return result;
		}

		/// <summary>
		/// Loads the batch-parameter form metadata and the current user's saved "UserParameter"
		/// record for PLN_PLANORDERBATCH. If the load throws, it calls DelUserParamErrorXmlData
		/// with the exception and tries once more. A second failure propagates to the caller.
		/// </summary>
		private DynamicObject GetUserParaSetting()
		{
			try
			{
				FormMetadata o = MetaDataServiceHelper.Load(base.Context, "PLN_PlanOrderBatchParam", true) as FormMetadata;
				return UserParamterServiceHelper.Load(base.Context, o.BusinessInfo, base.Context.UserId, "PLN_PLANORDERBATCH", "UserParameter");
			}
			catch (Exception exception)
			{
				PlanOrderServiceHelper.DelUserParamErrorXmlData(base.Context, exception);
				FormMetadata o2 = MetaDataServiceHelper.Load(base.Context, "PLN_PlanOrderBatchParam", true) as FormMetadata;
				return UserParamterServiceHelper.Load(base.Context, o2.BusinessInfo, base.Context.UserId, "PLN_PLANORDERBATCH", "UserParameter");
			}
		}

		/// <summary>
		/// Returns the field keys from the user's saved parameters in their stored order. When none
		/// are saved, it returns the fixed default order built below.
		/// </summary>
		public override List<string> GetFieldOrder()
		{
			List<string> list = new List<string>();
			DynamicObject userParaSetting = this.GetUserParaSetting();
			if (!ObjectUtils.IsNullOrEmpty(userParaSetting))
			{
				DynamicObjectCollection dynamicObjectCollection = userParaSetting.GetDynamicValue<DynamicObjectCollection>("Entity", null);
				bool hasFieldOrder = !ListUtils.IsEmpty<DynamicObject>(dynamicObjectCollection);
				if (hasFieldOrder)
				{
					list = (from s in dynamicObjectCollection
					select s.GetDynamicValue<string>("FieldKey", null)).ToList<string>();
					return list;
				}
			}
			bool noFieldOrder = ListUtils.IsEmpty<string>(list);
			if (noFieldOrder)
			{
				list.Add("FReleaseStatus");
				list.Add("FDocumentStatus");
				list.Add("FBillTypeID");
				list.Add("FReleaseType");
				list.Add("FReleaseBillType");
				list.Add("FBillNo");
				list.Add("FMaterialId");
				list.Add("FMaterialName");
				list.Add("FSpecification");
				list.Add("FUnitId");
				list.Add("FSugQty");
				list.Add("FPlanStartDate");
				list.Add("FPlanFinishDate");
				list.Add("FFirmQty");
				list.Add("FFirmStartDate");
				list.Add("FFirmFinishDate");
				list.Add("FDemandOrgId");
				list.Add("FSupplyOrgId");
				list.Add("FInStockOrgId");
				list.Add("FOwnerTypeId");
				list.Add("FOwnerId");
				list.Add("FPurDeptId");
				list.Add("FPrdDeptId");
				list.Add("FSupplierId");
				list.Add("FPlanerId");
				list.Add("FBomId");
				list.Add("FAuxPropId");
				list.Add("FMtoNo");
				list.Add("FDataSource");
				list.Add("FComputerNo");
				list.Add("FDescription");
			}
			return list;
		}

		/// <summary>
		/// Appends to useItems the items whose "Value" is in the set tied to each org function code
		/// present in orgFunctions. Code "104" adds 1, 2, 4 and 5, and code "102" adds 3, so a
		/// string holding both adds all five. Each set is also added to displayItems. The
		/// lstDisplayItems argument is replaced locally, so the caller's list is not filled.
		/// </summary>
		private void SetDisplayItems(string orgFunctions, List<DynamicObject> useItems, List<string> lstDisplayItems, IEnumerable<DynamicObject> items)
		{
			if (orgFunctions.Contains("104"))
			{
				lstDisplayItems = new List<string>
				{
					"1",
					"2",
					"4",
					"5"
				};
				this.displayItems.AddRange(lstDisplayItems);
				useItems.AddRange((from w in items
				where lstDisplayItems.Contains(w.GetDynamicObjectItemValue<string>("Value", null))
				select w).ToList<DynamicObject>());
			}
			if (orgFunctions.Contains("102"))
			{
				lstDisplayItems = new List<string>
				{
					"3"
				};
				this.displayItems.AddRange(lstDisplayItems);
				useItems.AddRange((from w in items
				where lstDisplayItems.Contains(w.GetDynamicObjectItemValue<string>("Value", null))
				select w).ToList<DynamicObject>());
			}
		}

	}
}
