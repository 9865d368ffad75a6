/*
 * Fills the MRP wizard's demand entry grid from the sales order entries listed in
 * this.showOption.BillInfos. The rows are narrowed by the plan scheme's demand-source and
 * organization settings, by wizard checkboxes, and by a delivery-date window.
 * FillOrderListFromSoList builds a single query: the passed entry ids are joined in through
 * fn_StrSplit, a second id list is joined when a scheme is given, and filter clauses are chained
 * with " and ". Each result row is then copied into a new entry row, taking its priority from
 * optional simulation bill data when a match exists. GetStartDate, GetEndDate and
 * GetDateFieldFilterString supply the date window. FilterByPlanningStrategy and
 * InvokeAfterSelectBill are overridable follow-ups that work on the rows already in the grid.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.WizardForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.Log;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Metadata.Util;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.PLN;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using IxbeNo.Core.MFG.EntityHelper;

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm.WizardForm
{
	public partial class MrpComputeWizardPlugIn : AbstractWizardFormPlugIn
	{
		/// <summary>
		/// A planSchemeId of 0 skips all scheme filtering, so only the passed ids, the checkboxes
		/// and the date window apply. If a scheme is given but has no selected sales-order demand
		/// source, the method returns before touching the grid.
		/// </summary>
		private void FillOrderListFromSoList(long planSchemeId)
		{
			// Ids are kept as strings, and only bill infos whose FormID matches SAL_SaleOrder
			// case-insensitively are taken. Duplicates are removed when the parameter is built.
			List<string> soEntryIds = (from c in this.showOption.BillInfos
			where StringUtils.EqualsIgnoreCase(c.FormID, "SAL_SaleOrder")
			select c.EntryID).ToList<string>();
			List<long> filteredEntryIds = new List<long>();
			if (planSchemeId != 0L)
			{
				PlanSchemaDataView planSchemaDataView = (PlanSchemaDataView)PlanSchemaServiceHelper.LoadSchemaData(base.Context, planSchemeId);
				List<object> demandSourceOptions = (from c in planSchemaDataView.DSOptionList
				where c.IsSelect && c.FormType == ((int)IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel.Enu_DirectDemandSourceType.KdSO).ToString()
				select c).Cast<object>().ToList<object>();
				// Returning here leaves the entry grid exactly as it was; no query is run.
				if (ListUtils.IsEmpty<object>(demandSourceOptions))
				{
					return;
				}
				// One id is taken per plan area option, so the same org can appear more than once.
				List<long> demandOrgIdList = (from c in planSchemaDataView.PlanAreaOptionList
				select c.DemandOrgId_Id).ToList<long>();
				List<long> supplyOrgIdList = (from c in planSchemaDataView.PlanAreaOptionList
				select c.SupplyOrgId_Id).ToList<long>();
				bool isMpsPlanOrder = false;
				// MPS mode is chosen only when FIsMrpPlan is off and FIsMpsPlan is on; with both
				// on, the MRP path is used.
				if (!MFGBillUtil.GetValue<bool>(base.View.Model, "FIsMrpPlan", -1, false, null) && MFGBillUtil.GetValue<bool>(base.View.Model, "FIsMpsPlan", -1, false, null))
				{
					isMpsPlanOrder = true;
				}
				DynamicObjectCollection soEntryIdByFilter = MrpWizardServiceHelper.GetSoEntryIdByFilter(base.View.Context, demandSourceOptions, demandOrgIdList, supplyOrgIdList, isMpsPlanOrder, false);
				// A null or empty result leaves filteredEntryIds empty, which is handled before
				// the second join is added.
				if (soEntryIdByFilter != null && soEntryIdByFilter.Count > 0)
				{
					filteredEntryIds = (from c in soEntryIdByFilter
					select Convert.ToInt64(c["fentryid"])).ToList<long>();
				}
			}
			QueryBuilderParemeter queryBuilderParemeter = new QueryBuilderParemeter
			{
				FormId = "SAL_SaleOrder",
				SelectItems = SelectorItemInfo.CreateItems(new string[]
				{
					"FSaleOrgId",
					"FSupplyOrgId",
					"FID",
					"FBillNo",
					"FOBJECTTYPEID",
					"FDocumentStatus",
					"FSaleOrderEntry_FEntryID",
					"FSaleOrderEntry_FSeq",
					"FMaterialId",
					"FDeliveryDate",
					"FQty",
					"FUnitID",
					"FPriority",
					"FReserveType",
					"FBomId",
					"FAuxPropId"
				})
			};
			// Ties the query's sales order entry id to the values split out of the comma-separated
			// parameter, so the query considers only the entries passed in.
			ExtJoinTableDescription joinTableOne = new ExtJoinTableDescription
			{
				TableName = "table(fn_StrSplit(@spPKValueOne,',',1))",
				TableNameAs = "spOne",
				FieldName = "FId",
				ScourceKey = "FSaleOrderEntry_FEntryId"
			};
			queryBuilderParemeter.ExtJoinTables.Add(joinTableOne);
			queryBuilderParemeter.SqlParams.Add(new SqlParam("@spPKValueOne", (KDDbType)161, soEntryIds.Distinct<string>().ToArray<string>()));
			if (planSchemeId != 0L)
			{
				// When the scheme filter matched nothing, a single 0 is added so the second join
				// still gets a value list. As long as no entry id is 0, the query then returns no
				// rows instead of ignoring the scheme filter.
				if (ListUtils.IsEmpty<long>(filteredEntryIds))
				{
					filteredEntryIds.Add(0L);
				}
				ExtJoinTableDescription joinTableTwo = new ExtJoinTableDescription
				{
					TableName = "table(fn_StrSplit(@spPKValueTwo,',',1))",
					TableNameAs = "spTwo",
					FieldName = "FId",
					ScourceKey = "FSaleOrderEntry_FEntryId"
				};
				queryBuilderParemeter.ExtJoinTables.Add(joinTableTwo);
				queryBuilderParemeter.SqlParams.Add(new SqlParam("@spPKValueTwo", (KDDbType)161, filteredEntryIds.Distinct<long>().ToArray<long>()));
			}
			// This first clause assigns rather than appends; the later clauses check for an
			// existing clause and join with " and ".
			bool isOnlyShowUnCalcSo = MFGBillUtil.GetValue<bool>(base.View.Model, "FIsOnlyShowUnCalcSO", -1, false, null);
			if (isOnlyShowUnCalcSo)
			{
				// The t2 alias refers to the sales order entry table in the generated SQL. The
				// clause drops any entry that already has a reserve link recorded as a sales order
				// demand.
				queryBuilderParemeter.FilterClauseWihtKey = " not exists (select 1 from T_PLN_RESERVELINK re where re.FDEMANDFORMID ='SAL_SaleOrder' and t2.FEntryId=re.FINTDEMANDENTRYID ) ";
			}
			bool isOnlyNoCalDemandBill = MFGBillUtil.GetValue<bool>(base.View.Model, "FIsOnlyNoCalDemandBill", -1, false, null);
			if (isOnlyNoCalDemandBill)
			{
				// Example: with both checkboxes on, the clause becomes the not-exists test
				// followed by " and FISMRPCAL='0' ".
				queryBuilderParemeter.FilterClauseWihtKey = string.IsNullOrWhiteSpace(queryBuilderParemeter.FilterClauseWihtKey) ? " FISMRPCAL='0' " : queryBuilderParemeter.FilterClauseWihtKey + " and FISMRPCAL='0' ";
			}
			// The start date is computed even when there is no scheme, in which case it is the
			// system date. The date clause is always appended, so every query carries a
			// delivery-date window.
			DateTime startDate = this.GetStartDate(base.View.Context, planSchemeId);
			DateTime endDate = this.GetEndDate();
			string dateFilter = this.GetDateFieldFilterString("FDeliveryDate", startDate, endDate);
			queryBuilderParemeter.FilterClauseWihtKey = string.IsNullOrWhiteSpace(queryBuilderParemeter.FilterClauseWihtKey) ? dateFilter : queryBuilderParemeter.FilterClauseWihtKey + " and " + dateFilter;
			DynamicObjectCollection saleOrderRows = QueryServiceHelper.GetDynamicObjectCollection(base.View.Context, queryBuilderParemeter, null);
			// Target fields are resolved once, outside the row loop, and reused for every copied
			// row.
			EntryEntity entryEntity = base.View.BillBusinessInfo.GetEntryEntity("FEntity");
			Field relationFormIdField = base.View.BillBusinessInfo.GetField("FRelationFormId");
			Field relationInterIdField = base.View.BillBusinessInfo.GetField("FRelationInterId");
			Field relationBillNoField = base.View.BillBusinessInfo.GetField("FRelationBillNo");
			Field relationEntryIdField = base.View.BillBusinessInfo.GetField("FRelationEntryId");
			Field relationSeqNoField = base.View.BillBusinessInfo.GetField("FRelationSeqNo");
			Field materialIdField = base.View.BillBusinessInfo.GetField("FMaterialId");
			Field demandDateField = base.View.BillBusinessInfo.GetField("FDemandDate");
			Field qtyField = base.View.BillBusinessInfo.GetField("FQty");
			Field unitIdField = base.View.BillBusinessInfo.GetField("FUnitID");
			Field priorityField = base.View.BillBusinessInfo.GetField("FPriority");
			Field reserveTypeField = base.View.BillBusinessInfo.GetField("FReserveType");
			Field bomIdField = base.View.BillBusinessInfo.GetField("FBomId");
			Field demandOrgIdField = base.View.BillBusinessInfo.GetField("FDemandOrgId");
			Field supplyOrgIdField = base.View.BillBusinessInfo.GetField("FSupplyOrgId");
			Field auxPropIdField = base.View.BillBusinessInfo.GetField("FAUXPROPID");
			base.View.Model.ClearNoDataRow();
			DynamicObjectCollection entryRows = base.View.Model.GetEntityDataObject(entryEntity);
			// The simulation data is optional; when the key is absent, simBillData stays null and
			// every priority comes from the sales order.
			DynamicObject simBillData;
			this.showOption.Option.TryGetVariableValue<DynamicObject>("SIMMRP_SIMBILLDATAKEY", out simBillData);
			// Numbering restarts at 1 on each call and is written only when the entity has a
			// sequence property. New rows are appended to the existing collection, not swapped in
			// for it.
			int seq = 1;
			foreach (DynamicObject row in saleOrderRows)
			{
				DynamicObject newRow = new DynamicObject(entryEntity.DynamicObjectType);
				if (entryEntity.SeqDynamicProperty != null)
				{
					entryEntity.SeqDynamicProperty.SetValue(newRow, seq);
				}
				// The entry id is reused both as the relation entry id and as the match key for
				// the simulation lookup.
				long soEntryId = Convert.ToInt64(row["FSaleOrderEntry_FEntryID"]);
				// The order's object type id, not a fixed form id, is stored as the relation form
				// id.
				newRow.SetDynamicObjectItemValue(relationFormIdField, row["FOBJECTTYPEID"]);
				newRow.SetDynamicObjectItemValue(relationInterIdField, row["FID"]);
				newRow.SetDynamicObjectItemValue(relationBillNoField, row["FBillNo"]);
				newRow.SetDynamicObjectItemValue(relationEntryIdField, soEntryId);
				newRow.SetDynamicObjectItemValue(relationSeqNoField, row["FSaleOrderEntry_FSeq"]);
				newRow.SetDynamicObjectItemValue(materialIdField, row["FMaterialId"]);
				newRow.SetDynamicObjectItemValue(demandDateField, row["FDeliveryDate"]);
				newRow.SetDynamicObjectItemValue(qtyField, row["FQty"]);
				newRow.SetDynamicObjectItemValue(unitIdField, row["FUnitID"]);
				bool hasSimPriority = false;
				if (!ObjectUtils.IsNullOrEmpty(simBillData))
				{
					DynamicObjectCollection simEntries = simBillData.GetDynamicValue<DynamicObjectCollection>("SimuMrpBillEntry", null);
					// Takes the first simulation entry whose demand form is SAL_SaleOrder and
					// whose DemandEntryId equals this entry. Its Priority, or 0 when missing,
					// overrides the order's own priority.
					DynamicObject simEntry = simEntries.Where((DynamicObject w) => StringUtils.EqualsIgnoreCase(w.GetDynamicValue<string>("FDemandFormId_Id", null), "SAL_SaleOrder") && w.GetDynamicValue<long>("DemandEntryId", 0L).Equals(soEntryId)).FirstOrDefault<DynamicObject>();
					if (!ObjectUtils.IsNullOrEmpty(simEntry))
					{
						hasSimPriority = true;
						newRow.SetDynamicObjectItemValue(priorityField, simEntry.GetDynamicValue<int>("Priority", 0));
					}
				}
				if (!hasSimPriority)
				{
					newRow.SetDynamicObjectItemValue(priorityField, row["FPriority"]);
				}
				newRow.SetDynamicObjectItemValue(reserveTypeField, row["FReserveType"]);
				newRow.SetDynamicObjectItemValue(bomIdField, row["FBomId"]);
				// The order's sale org becomes the demand org on the wizard row.
				newRow.SetDynamicObjectItemValue(demandOrgIdField, row["FSaleOrgId"]);
				newRow.SetDynamicObjectItemValue(supplyOrgIdField, row["FSupplyOrgId"]);
				newRow.SetDynamicObjectItemValue(auxPropIdField, row["FAuxPropId"]);
				entryRows.Add(newRow);
				seq++;
			}
			// Loads the referenced base-data objects for every row, so nested values such as
			// MaterialId's MaterialPlan, read by FilterByPlanningStrategy, are present before the
			// view is refreshed.
			DBServiceHelper.LoadReferenceObject(base.View.Context, entryRows.ToArray<DynamicObject>(), entryEntity.DynamicObjectType, false);
			base.View.UpdateView("FEntity");
		}

		/// <summary>
		/// Walks back from the system date by the first calc option's CsdWillDays, counting months
		/// when DateUnit is "M" and days otherwise. For example, 3 with "M" gives three months
		/// earlier, and 3 with any other unit gives three days earlier. A value of 0 or less keeps
		/// today's date.
		/// </summary>
		private DateTime GetStartDate(Context ctx, long planSchemeId)
		{
			DateTime dateTime = MFGServiceHelper.GetSysDate(ctx);
			if (planSchemeId > 0L)
			{
				PlanSchemaDataView planSchemaDataView = (PlanSchemaDataView)PlanSchemaServiceHelper.LoadSchemaData(base.Context, planSchemeId);
				PlanSchemaDataView.CalcOption calcOption = planSchemaDataView.CalcOptionList.FirstOrDefault<PlanSchemaDataView.CalcOption>();
				long csdWillDays = calcOption.CsdWillDays;
				if (csdWillDays > 0L)
				{
					if (StringUtils.EqualsIgnoreCase(calcOption.DateUnit, "M"))
					{
						dateTime = dateTime.AddMonths(-Convert.ToInt32(csdWillDays));
					}
					else
					{
						dateTime = dateTime.AddDays(-Convert.ToInt32(csdWillDays));
					}
				}
			}
			return dateTime;
		}

		/// <summary>
		/// Returns DateTime.MinValue when FEndDate is empty.
		/// </summary>
		private DateTime GetEndDate()
		{
			DateTime minValue = DateTime.MinValue;
			return MFGBillUtil.GetValue<DateTime>(base.View.Model, "FEndDate", -1, minValue, null);
		}

		/// <summary>
		/// The start value is written date-only, so it begins at midnight, while the end keeps its
		/// time of day. The result has the form " (FDeliveryDate between {ts'yyyy-MM-dd'} and
		/// {ts'yyyy-MM-dd HH:mm:ss'} )".
		/// </summary>
		private string GetDateFieldFilterString(string dateFieldNameAs, DateTime startDate, DateTime endDate)
		{
			StringBuilder stringBuilder = new StringBuilder();
			string startValue = "{ts'" + startDate.ToString("yyyy-MM-dd") + "'}";
			string endValue = "{ts'" + endDate.ToString("yyyy-MM-dd HH:mm:ss") + "'}";
			stringBuilder.AppendFormat(" ({0} between {1} and {2} ", dateFieldNameAs, startValue, endValue);
			stringBuilder.Append(")");
			return stringBuilder.ToString();
		}

		/// <summary>
		/// Builds a containment test: the row's start field must be on or before startDate and its
		/// end field on or after endDate, with both values written date-only.
		/// </summary>
		private string GetDateFieldFilterString(string startFieldNameAs, string endFieldNameAs, DateTime startDate, DateTime endDate)
		{
			StringBuilder stringBuilder = new StringBuilder();
			string startValue = "{ts'" + startDate.ToString("yyyy-MM-dd") + "'}";
			string endValue = "{ts'" + endDate.ToString("yyyy-MM-dd") + "'}";
			stringBuilder.AppendFormat(" ({0} <= {1} and {2} >= {3} ", new object[]
			{
				startFieldNameAs,
				startValue,
				endFieldNameAs,
				endValue
			});
			stringBuilder.Append(")");
			return stringBuilder.ToString();
		}

		/// <summary>
		/// Removes entry rows whose material's first MaterialPlan entry has PlanningStrategy "2".
		/// Rows without a material are kept. It exits early when there is no view or the form
		/// defines no operations.
		/// </summary>
		protected virtual void FilterByPlanningStrategy()
		{
			if (ObjectUtils.IsNullOrEmpty(base.View) || ListUtils.IsEmpty<FormOperation>(base.View.BusinessInfo.GetForm().FormOperations))
			{
				return;
			}
			Entity entity = base.View.BillBusinessInfo.GetEntity("FEntity");
			DynamicObjectCollection entryRows = base.View.Model.GetEntityDataObject(entity);
			if (ListUtils.IsEmpty<DynamicObject>(entryRows))
			{
				return;
			}
			bool removed = false;
			// The loop iterates backwards so that RemoveAt does not shift rows that have not yet
			// been visited.
			for (int i = entryRows.Count - 1; i >= 0; i--)
			{
				DynamicObject material = entryRows[i].GetDynamicValue<DynamicObject>("MaterialId", null);
				if (!ObjectUtils.IsNullOrEmpty(material))
				{
					// Only the first plan entry is examined.
					DynamicObject materialPlan = material.GetDynamicValue<DynamicObjectCollection>("MaterialPlan", null).FirstOrDefault<DynamicObject>();
					string planningStrategy = materialPlan.GetDynamicValue<string>("PlanningStrategy", null);
					if (planningStrategy == "2")
					{
						entryRows.RemoveAt(i);
						removed = true;
					}
				}
			}
			// The grid is refreshed only when at least one row was removed.
			if (removed)
			{
				base.View.UpdateView("FEntity");
			}
		}

		/// <summary>
		/// Runs the AfterSelectBill operation only if the form defines an operation with that code,
		/// matched case-insensitively; otherwise it does nothing.
		/// </summary>
		protected virtual void InvokeAfterSelectBill()
		{
			if (ObjectUtils.IsNullOrEmpty(base.View) || ListUtils.IsEmpty<FormOperation>(base.View.BusinessInfo.GetForm().FormOperations))
			{
				return;
			}
			FormOperation formOperation = (from w in base.View.BusinessInfo.GetForm().FormOperations
			where StringUtils.EqualsIgnoreCase(w.Operation, "AfterSelectBill")
			select w).FirstOrDefault<FormOperation>();
			if (ObjectUtils.IsNullOrEmpty(formOperation))
			{
				return;
			}
			base.View.InvokeFormOperation("AfterSelectBill");
		}
	}
}
