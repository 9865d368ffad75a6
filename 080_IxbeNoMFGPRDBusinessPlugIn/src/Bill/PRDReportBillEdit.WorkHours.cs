/*
 * Opens related production forms from the current production report and fills time fields on its
 * "FEntity" rows. ShowMoSendForm and ShowBackFlush check the user's function permission, read the
 * report from the view's model and pass its identifiers to the new form through custom parameters
 * before opening it in a new main tab. UpdateHour and CalculateWorkTime read standard times from
 * the first production record of a row's material, scale them by time units, and write the results
 * back through the model at that row's index. DelEmptyRow and PRDORGIsEmpt read the same model.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.BD.ServiceHelper;
using IxbeNo.Core.BD.ServiceArgs;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.ServiceHelper;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;

namespace IxbeNo.MFG.PRD.Business.PlugIn.Bill
{
	public partial class PRDReportBillEdit : BaseControlEdit
	{
		/// <summary>
		/// Sends the report's organization, bill number, date and joined order numbers to the
		/// direct sending form; it stops early with a notice when permission is missing or the bill
		/// type is not allowed.
		/// </summary>
		private void ShowMoSendForm()
		{
			var context = this.View.Context;
			var permissionAuthResult = PermissionServiceHelper.FuncPermissionAuth(context, new BusinessObject
			{
				Id = "PRD_DirectSending"
			}, "6e44119a58cb4a8e86f6c385e14a17ad");
			if (!permissionAuthResult.Passed)
			{
				this.View.ShowErrMessage(ResManager.LoadKDString("当前用户没有生产直送的查看权限！", "015078000012708", SubSystemType.MFG, new object[0]), "", MessageBoxType.Notice);
				return;
			}
			var dynamicObject = this.View.Model.DataObject;
			if (ObjectUtils.IsNullOrEmpty((object)dynamicObject))
			{
				return;
			}
			var reportBillTypeId = dynamicObject.GetDynamicValue<string>("BillType_Id", null);
			// A report whose bill type matches this id is rejected here; every other bill type
			// carries on to the form.
			if (reportBillTypeId.Equals("e52b554423704173b7306554708a8b05"))
			{
				this.View.ShowErrMessage(ResManager.LoadKDString("单据类型为生产汇报的生产汇报单不支持【生产直送】操作。", "015078000013215", SubSystemType.MFG, new object[0]), "", MessageBoxType.Notice);
				return;
			}
			var reportPrdOrgId = dynamicObject.GetDynamicValue<long>("PrdOrgId_Id", 0L);
			var reportBillNo = dynamicObject.GetDynamicValue<string>("BillNo", null);
			var reportDate = dynamicObject.GetDynamicValue<DateTime>("Date", default(DateTime));
			var reportEntries = dynamicObject.GetDynamicValue<DynamicObjectCollection>("PRD_MORPTENTRY", null);
			var list = new List<string>();
			var materialNumbers = new List<string>();
			// Every entry adds its order number, so two entries from the same order put that
			// number into the list twice.
			foreach (var reportEntry in reportEntries)
			{
				var entryMaterial = reportEntry.GetDynamicValue<DynamicObject>("MaterialId", null);
				var entryMaterialNumber = entryMaterial.GetDynamicValue<string>("Number", null);
				var entryMoBillNo = reportEntry.GetDynamicValue<string>("MoBillNo", null);
				list.Add(entryMoBillNo);
				materialNumbers.Add(entryMaterialNumber);
			}
			// Order numbers are joined with semicolons, for example entries from MO1 and MO2 give
			// "MO1;MO2".
			var text = string.Join(";", list);
			var dynamicFormShowParameter = new DynamicFormShowParameter();
			dynamicFormShowParameter.FormId = "PRD_DirectSending";
			dynamicFormShowParameter.OpenStyle.ShowType = ShowType.MainNewTabPage;
			dynamicFormShowParameter.CustomComplexParams.Add("PrdOrgId", reportPrdOrgId);
			dynamicFormShowParameter.CustomComplexParams.Add("BillNo", reportBillNo);
			dynamicFormShowParameter.CustomComplexParams.Add("BillDate", reportDate);
			dynamicFormShowParameter.CustomComplexParams.Add("MoBillNo", text);
			this.View.ShowForm(dynamicFormShowParameter);
		}
		/// <summary>
		/// Needs two checks: function permission on the backflush workbench, then permission for
		/// the report's own production organization.
		/// </summary>
		private void ShowBackFlush()
		{
			var context = this.View.Context;
			var permissionAuthResult = PermissionServiceHelper.FuncPermissionAuth(context, new BusinessObject
			{
				Id = "PRD_BackFlush"
			}, "6e44119a58cb4a8e86f6c385e14a17ad");
			if (!permissionAuthResult.Passed)
			{
				this.View.ShowErrMessage(ResManager.LoadKDString("当前用户没有倒冲领料工作台的查看权限！", "015078000002339", SubSystemType.MFG, new object[0]), "", MessageBoxType.Notice);
				return;
			}
			Context context2 = this.Context;
			var business = new BusinessObject();
			business.Id = "PRD_BackFlush";
			business.SubSystemId = this.View.Model.SubSytemId;
			var list = PermissionServiceHelper.GetPermissionOrg(context2, business, "6e44119a58cb4a8e86f6c385e14a17ad");
			var fPrdOrgId = this.View.Model.GetValue<DynamicObject>("FPrdOrgId", -1, null, null);
			// The organization id is read from the FPrdOrgId reference and must appear among the
			// organizations the user may view the workbench for.
			if (!list.Contains(fPrdOrgId.GetDynamicValue<long>("Id", 0L)))
			{
				this.View.ShowErrMessage(ResManager.LoadKDString("当前用户在该生产汇报单对应的生产组织下没有查看倒冲工作台的权限，不允许将该汇报单携带至倒冲工作台！", "015078000028470", SubSystemType.MFG, new object[0]), "", MessageBoxType.Notice);
				return;
			}
			var entity = this.View.BusinessInfo.GetEntity("FEntity");
			var entityDataObject = this.View.Model.GetEntityDataObject(entity);
			var entryIds = new List<string>();
			var billIds = new List<string>();
			// Each row contributes its own key when its "id" is set, and its parent bill's key;
			// the bill key repeats once per row until the Distinct call below.
			foreach (var dynamicObject in entityDataObject)
			{
				if (!string.IsNullOrWhiteSpace(dynamicObject.GetDynamicValue<string>("id", null)))
				{
					entryIds.Add(OrmUtils.GetPrimaryKeyValue(dynamicObject, true).ToString());
				}
				if (!string.IsNullOrWhiteSpace(OrmUtils.GetPrimaryKeyValue(((DataEntityBase)dynamicObject).Parent.ConvertTo((DynamicObject)null), true).ToString()))
				{
					billIds.Add(OrmUtils.GetPrimaryKeyValue(((DataEntityBase)dynamicObject).Parent.ConvertTo((DynamicObject)null), true).ToString());
				}
			}
			if (entryIds.Count <= 0 && billIds.Count <= 0)
			{
				this.View.ShowErrMessage(ResManager.LoadKDString("请选择需要查看的数据！", "015078000002340", SubSystemType.MFG, new object[0]), "", MessageBoxType.Notice);
				return;
			}
			// The bills are loaded again by key, so the product type and backflush flags checked
			// below are the loaded values, not the ones on screen.
			var items = BusinessDataServiceHelper.Load(this.Context, billIds.Distinct().ToArray<string>(), this.View.BillBusinessInfo.GetDynamicObjectType());
			var listResource = items.ToList<DynamicObject>();
			if (entryIds.Count > 0)
			{
				// An entry id is kept only if a loaded bill has an entry with that id whose
				// ProductType is "1" or whose ISBACKFLUSH flag is true; ids with no loaded match
				// are removed.
				entryIds.RemoveAll(delegate(string e)
				{
					foreach (var dynamicObject in items)
					{
						var dynamicObjectCollection = dynamicObject["PRD_MORPTENTRY"] as DynamicObjectCollection;
						var matchedEntry = Enumerable.FirstOrDefault<DynamicObject>(Enumerable.Where<DynamicObject>(dynamicObjectCollection, (DynamicObject o) => o["Id"].ToString().Equals(e)));
						if (matchedEntry != null && (matchedEntry["ProductType"].ToString().Equals("1") || Convert.ToBoolean(matchedEntry["ISBACKFLUSH"].ToString())))
						{
							return false;
						}
					}
					return true;
				});
				if (entryIds.Count <= 0)
				{
					this.View.ShowErrMessage(ResManager.LoadKDString("当前选择分录不是主产品，无法下推倒冲领料单！", "015078000002341", SubSystemType.MFG, new object[0]), "", MessageBoxType.Notice);
					return;
				}
			}
			else
			{
				// With no entry ids, bills that have no entry of ProductType "1" are dropped; if
				// none are left, the method returns without a message.
				listResource.RemoveAll(delegate(DynamicObject e)
				{
					bool noMainProduct = true;
					var dynamicObjectCollection = e["PRD_MORPTENTRY"] as DynamicObjectCollection;
					foreach (var billEntry in dynamicObjectCollection)
					{
						if (billEntry["ProductType"].ToString().Equals("1"))
						{
							noMainProduct = false;
							break;
						}
					}
					return noMainProduct;
				});
				if (listResource.Count <= 0)
				{
					return;
				}
			}
			// The payload marks its id kind with a prefix, for example entries 101 and 102 give
			// "e,101,102", and bill ids give "b," followed by them.
			var text = (entryIds.Count > 0) ? ("e," + string.Join(",", entryIds)) : ("b," + string.Join(",", billIds));
			var dynamicFormShowParameter = new DynamicFormShowParameter();
			dynamicFormShowParameter.FormId = "PRD_BackFlush";
			dynamicFormShowParameter.OpenStyle.ShowType = ShowType.MainNewTabPage;
			dynamicFormShowParameter.CustomParams.Add("ids", text);
			this.View.ShowForm(dynamicFormShowParameter);
		}
		/// <summary>
		/// Fills preparation times only when the row's time unit is above zero, as standard time
		/// times row time unit divided by the material's standard hour unit; for example 2 × 3600 /
		/// 60 gives 120.
		/// </summary>
		private void UpdateHour(DynamicObject dataEntity, object row)
		{
			var dynamicObject = dataEntity.GetDynamicObjectItemValue<DynamicObject>("MaterialId", null);
			if (dynamicObject == null)
			{
				return;
			}
			var materialProduce = dynamicObject.GetDynamicObjectItemValue<DynamicObjectCollection>("MaterialProduce", null);
			// All three standard values come from the first MaterialProduce record of the
			// material.
			var stdLaborPrepareTime = Enumerable.FirstOrDefault<DynamicObject>(materialProduce).GetDynamicObjectItemValue<decimal>("StdLaborPrePareTime", 0m);
			var stdMachinePrepareTime = Enumerable.FirstOrDefault<DynamicObject>(materialProduce).GetDynamicObjectItemValue<decimal>("StdMachinePrepareTime", 0m);
			var standHourUnit = Enumerable.FirstOrDefault<DynamicObject>(materialProduce).GetDynamicObjectItemValue<decimal>("StandHourUnitId", 0m);
			var entity = this.View.BusinessInfo.GetEntity("FEntity");
			var entityDataObject = this.View.Model.GetEntityDataObject(entity);
			// The row index is the position of this entry in the FEntity collection, and both
			// SetValue calls write to that row.
			var num = entityDataObject.IndexOf(dataEntity);
			var entryTimeUnit = dataEntity.GetDynamicObjectItemValue<decimal>("TimeUnitId", 0m);
			if (entryTimeUnit > 0m)
			{
				var hrPrepareTime = stdLaborPrepareTime * entryTimeUnit / standHourUnit;
				var macPrepareTime = stdMachinePrepareTime * entryTimeUnit / standHourUnit;
				this.View.Model.SetValue("FHrPrepareTime", hrPrepareTime, num);
				this.View.Model.SetValue("FMacPrepareTime", macPrepareTime, num);
			}
		}
		/// <summary>
		/// Work time is finished quantity × standard process time × row time unit ÷ (unit rate ×
		/// standard hour unit); for example 10 × 30 × 1 ÷ (1 × 3600) gives about 0.0833.
		/// </summary>
		private void CalculateWorkTime(DynamicObject dataEntity, object row)
		{
			var finishQty = dataEntity.GetDynamicObjectItemValue<decimal>("FinishQty", 0m);
			var rowMaterial = dataEntity.GetDynamicObjectItemValue<DynamicObject>("MaterialId", null);
			if (ObjectUtils.IsNullOrEmpty((object)rowMaterial))
			{
				return;
			}
			var rowTimeUnit = dataEntity.GetDynamicValue<decimal>("TimeUnitId", 0m);
			var first = Enumerable.First<DynamicObject>(rowMaterial.GetDynamicValue<DynamicObjectCollection>("MaterialProduce", null));
			var produceUnitId = first.GetDynamicValue<long>("ProduceUnitId_Id", 0L);
			var rowUnitId = dataEntity.GetDynamicValue<long>("UnitID_Id", 0L);
			// The rate converts from the material's production unit to the row's unit and is
			// looked up by master id, with material id passed as 0.
			var unitConvertRate = UnitConvertServiceHelper.GetUnitConvertRate(this.Context, new GetUnitConvertRateArgs
			{
				MaterialId = 0L,
				MasterId = rowMaterial.GetDynamicValue<long>("msterId", 0L),
				SourceUnitId = produceUnitId,
				DestUnitId = rowUnitId
			});
			// A rate of zero or less leaves both work time fields unchanged.
			var num = unitConvertRate.ConvertNumerator / unitConvertRate.ConvertDenominator;
			var laborProcessTime = first.GetDynamicObjectItemValue<decimal>("stdLaborProcessTime", 0m);
			var machineProcessTime = first.GetDynamicObjectItemValue<decimal>("stdMachineProcessTime", 0m);
			// When the row has no StandHourUnitId value, 3600 is used as the divisor.
			var rowStandHourUnit = dataEntity.GetDynamicObjectItemValue<decimal>("StandHourUnitId", 3600m);
			if (num > 0m)
			{
				var hrWorkTime = finishQty * laborProcessTime * rowTimeUnit / (num * rowStandHourUnit);
				var macWorkTime = finishQty * machineProcessTime * rowTimeUnit / (num * rowStandHourUnit);
				var entity = this.View.BusinessInfo.GetEntity("FEntity");
				var entityDataObject = this.View.Model.GetEntityDataObject(entity);
				var entryRowIndex = entityDataObject.IndexOf(dataEntity);
				this.View.Model.SetValue("FHrWorkTime", hrWorkTime, entryRowIndex);
				this.View.Model.SetValue("FMacWorkTime", macWorkTime, entryRowIndex);
			}
		}
		/// <summary>
		/// Deletes rows with no material and no report type, walking from the last match to the
		/// first so each deletion does not move the earlier rows still to be removed.
		/// </summary>
		private void DelEmptyRow()
		{
			var rows = Enumerable.Where<DynamicObject>(Enumerable.AsEnumerable<DynamicObject>(this.GetFirstEntityData()), (DynamicObject o) => o.GetDynamicObjectItemValue<int>("MaterialId_Id", 0) <= 0 && !(o.GetDynamicObjectItemValue<int>("ReportType_Id", 0) > 0));
			for (var i = Enumerable.Count<DynamicObject>(rows) - 1; i >= 0; i--)
			{
				// The row index is taken from Seq minus one, so a row with Seq 3 is deleted at
				// index 2.
				var num = Enumerable.ElementAt<DynamicObject>(rows, i).GetDynamicObjectItemValue<int>("Seq", 0) - 1;
				this.Model.DeleteEntryRow("FEntity", num);
			}
		}
		/// <summary>
		/// True when the production organization value reads as 0, meaning none is chosen.
		/// </summary>
		private bool PRDORGIsEmpt()
		{
			return this.View.Model.GetValue<int>("FPrdOrgId", -1, 0, null) == 0;
		}
	}
}
