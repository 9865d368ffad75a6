/*
 * Fills the wizard's FEntity grid with planned orders taken from the plan scheme's selected
 * demand-source options. The method loads the scheme and collects its selected options of form
 * type "5" and its demand orgs. It asks the MRP wizard service for candidate planned order ids and
 * keeps only those whose id also appears as an InterID in showOption.BillInfos. It then queries
 * PLN_PLANORDER for the remaining ids, applying optional filters from the wizard's check boxes.
 * Each returned order becomes a new entry row, reference data is loaded, and the grid is redrawn.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Core.DynamicForm.PlugIn.WizardForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.ServiceHelper.PLN;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm.WizardForm
{
	public partial class MrpComputeWizardPlugIn : AbstractWizardFormPlugIn
	{
		/// <summary>
		/// A planSchemeId of zero leaves planOrderIds empty, so the method returns at the emptiness
		/// check without touching the grid.
		/// </summary>
		private void FillOrderListFromPoList(long planSchemeId)
		{
			List<long> planOrderIds = new List<long>();
			if (planSchemeId != 0L)
			{
				PlanSchemaDataView planSchemaDataView = (PlanSchemaDataView)PlanSchemaServiceHelper.LoadSchemaData(base.Context, planSchemeId);
				// FormType is a string, so the integer 5 is turned into "5" for the comparison;
				// matching options are passed on as plain objects.
				List<object> dsOptionIds = (from c in planSchemaDataView.DSOptionList
                                      where c.IsSelect && c.FormType == 5.ToString()
                                      select (object)c).ToList<object>();
				// If no option is both selected and of that type, the method returns before any
				// query runs and the grid keeps its current rows.
				if (ListUtils.IsEmpty<object>(dsOptionIds))
				{
					return;
				}
				List<long> orgIds = (from c in planSchemaDataView.PlanAreaOptionList
				select c.DemandOrgId_Id).ToList<long>();
				// onlyMps is true only when FIsMrpPlan is off and FIsMpsPlan is on; with both
				// boxes ticked it stays false.
				bool onlyMps = false;
				if (!MFGBillUtil.GetValue<bool>(base.View.Model, "FIsMrpPlan", -1, false, null) && MFGBillUtil.GetValue<bool>(base.View.Model, "FIsMpsPlan", -1, false, null))
				{
					onlyMps = true;
				}
				DynamicObjectCollection plIdByFilter4List = MrpWizardServiceHelper.GetPlIdByFilter4List(base.Context, dsOptionIds, orgIds, onlyMps);
				// A set gives fast membership tests for the intersection below, and repeated
				// InterIDs collapse into one entry.
				HashSet<long> poSelected = new HashSet<long>();
				foreach (OriBillInfo originVou in this.showOption.BillInfos)
				{
					poSelected.Add(Convert.ToInt64(originVou.InterID));
				}
				if (!ListUtils.IsEmpty<DynamicObject>(plIdByFilter4List))
				{
					// Keeps the service's ids that the user also selected, in the service's order;
					// for example, service ids 10, 11 and 12 with selected {11, 12, 20} give [11,
					// 12].
					planOrderIds = (from o in from s in plIdByFilter4List
						where poSelected.Contains(s.GetDynamicValue<long>("FId", 0L))
						select s
						select o.GetDynamicValue<long>("FId", 0L)).ToList<long>();
				}
			}
			// An empty list here covers three cases: a zero scheme, an empty service result, or no
			// overlap with the selection.
			if (ListUtils.IsEmpty<long>(planOrderIds))
			{
				return;
			}
			QueryBuilderParemeter queryBuilderParemeter = new QueryBuilderParemeter
			{
				FormId = "PLN_PLANORDER",
				SelectItems = SelectorItemInfo.CreateItems(new string[]
				{
					"FID",
					"FBillNo",
					"FFORMID",
					"FDocumentStatus",
					"FMaterialId",
					"FSupplyMaterialId",
					"FFirmStartDate",
					"FFirmQty",
					"FUnitId",
					"FBomId",
					"FDemandOrgId",
					"FSupplyOrgId",
					"FAuxPropId"
				})
			};
			// The ids go to the query as a table-valued parameter joined on FId under the alias
			// sp, not as an IN list; the size hint and the parameter both use the distinct count,
			// so they agree.
			queryBuilderParemeter.ExtJoinTables.Add(new ExtJoinTableDescription
			{
				TableName = StringUtils.GetSqlWithCardinality((from t in planOrderIds
				select t).Distinct<long>().Count<long>(), "@FId", 1, true),
				TableNameAs = "sp",
				FieldName = "FId",
				ScourceKey = "FId"
			});
			queryBuilderParemeter.SqlParams.Add(new SqlParam("@FId", KDDbType.udt_inttable, (from t in planOrderIds select t).Distinct<long>().ToArray<long>()));
			bool value = MFGBillUtil.GetValue<bool>(base.View.Model, "FIsOnlyShowUnCalcSO", -1, false, null);
			// Drops planned orders that already have any T_PLN_RESERVELINK row naming them as a
			// PLN_PLANORDER demand; t0 is the main planned-order table in the generated query.
			if (value)
			{
				queryBuilderParemeter.FilterClauseWihtKey = " not exists (select 1 from T_PLN_RESERVELINK re where re.FDEMANDFORMID ='PLN_PLANORDER' and t0.FID=re.FINTDEMANDID ) ";
			}
			bool onlyNoCalDemandBill = MFGBillUtil.GetValue<bool>(base.View.Model, "FIsOnlyNoCalDemandBill", -1, false, null);
			if (onlyNoCalDemandBill)
			{
				// Adds to any clause set by the previous step, so this also keeps only orders
				// whose FISMRPCAL is '0'.
				queryBuilderParemeter.FilterClauseWihtKey = string.IsNullOrWhiteSpace(queryBuilderParemeter.FilterClauseWihtKey) ? " FISMRPCAL='0' " : queryBuilderParemeter.FilterClauseWihtKey + " and FISMRPCAL='0' ";
			}
			// Row order in the grid follows this query's result.
			DynamicObjectCollection dynamicObjectCollection = QueryServiceHelper.GetDynamicObjectCollection(base.View.Context, queryBuilderParemeter, null);
			Entity entryEntity = base.View.BillBusinessInfo.GetEntryEntity("FEntity");
			Field relationFormIdField = base.View.BillBusinessInfo.GetField("FRelationFormId");
			Field relationInterIdField = base.View.BillBusinessInfo.GetField("FRelationInterId");
			Field relationBillNoField = base.View.BillBusinessInfo.GetField("FRelationBillNo");
			base.View.BillBusinessInfo.GetField("FRelationEntryId");
			base.View.BillBusinessInfo.GetField("FRelationSeqNo");
			Field materialField = base.View.BillBusinessInfo.GetField("FMaterialId");
			Field demandDateField = base.View.BillBusinessInfo.GetField("FDemandDate");
			Field qtyField = base.View.BillBusinessInfo.GetField("FQty");
			Field unitField = base.View.BillBusinessInfo.GetField("FUnitID");
			base.View.BillBusinessInfo.GetField("FPriority");
			base.View.BillBusinessInfo.GetField("FReserveType");
			Field bomField = base.View.BillBusinessInfo.GetField("FBomId");
			Field demandOrgField = base.View.BillBusinessInfo.GetField("FDemandOrgId");
			Field supplyOrgField = base.View.BillBusinessInfo.GetField("FSupplyOrgId");
			Field auxPropField = base.View.BillBusinessInfo.GetField("FAUXPROPID");
			// Only empty placeholder rows are removed; existing data rows stay, and the new rows
			// are added after them.
			base.View.Model.ClearNoDataRow();
			DynamicObjectCollection entityDataObject = base.View.Model.GetEntityDataObject(entryEntity);
			int rowSeq = 1;
			foreach (DynamicObject planOrderRow in dynamicObjectCollection)
			{
				// One entry row per planned order: the material comes from FSupplyMaterialId, the
				// demand date from FFirmStartDate, and the quantity from FFirmQty.
				DynamicObject billRow = new DynamicObject(entryEntity.DynamicObjectType);
				if (entryEntity.SeqDynamicProperty != null)
				{
					entryEntity.SeqDynamicProperty.SetValue(billRow, rowSeq);
				}
				billRow.SetDynamicObjectItemValue(relationFormIdField, planOrderRow["FFORMID"]);
				billRow.SetDynamicObjectItemValue(relationInterIdField, planOrderRow["FID"]);
				billRow.SetDynamicObjectItemValue(relationBillNoField, planOrderRow["FBillNo"]);
				billRow.SetDynamicObjectItemValue(materialField, planOrderRow["FSupplyMaterialId"]);
				billRow.SetDynamicObjectItemValue(demandDateField, planOrderRow["FFirmStartDate"]);
				billRow.SetDynamicObjectItemValue(qtyField, planOrderRow["FFirmQty"]);
				billRow.SetDynamicObjectItemValue(unitField, planOrderRow["FUnitId"]);
				billRow.SetDynamicObjectItemValue(bomField, planOrderRow["FBomId"]);
				billRow.SetDynamicObjectItemValue(demandOrgField, planOrderRow["FDemandOrgId"]);
				billRow.SetDynamicObjectItemValue(supplyOrgField, planOrderRow["FSupplyOrgId"]);
				billRow.SetDynamicObjectItemValue(auxPropField, planOrderRow["FAuxPropId"]);
				entityDataObject.Add(billRow);
				rowSeq++;
			}
			// Loads the referenced base data for the reference fields set above, so those fields
			// hold loaded objects before the grid is redrawn.
			DBServiceHelper.LoadReferenceObject(base.View.Context, entityDataObject.ToArray<DynamicObject>(), entryEntity.DynamicObjectType, false);
			base.View.UpdateView("FEntity");
		}
	}
}
