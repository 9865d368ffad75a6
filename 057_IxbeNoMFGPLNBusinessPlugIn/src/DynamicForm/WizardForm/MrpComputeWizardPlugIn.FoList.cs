/*
 * Fills the wizard's demand-order grid ("FEntity") with forecast order entries. It starts from the
 * forecast entries already picked in showOption.BillInfos. When a plan scheme is given, it also
 * keeps only the entries the MRP wizard service returns for the scheme's selected data sources and
 * demand organizations. One query over PLN_FORECAST then joins both id lists, adds the optional
 * "not yet calculated" filters and a date-range filter. Each result row becomes a grid row, with
 * its priority taken from simulated MRP bill data when a match exists. Finally, reference data is
 * loaded and the grid is refreshed.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Core.DynamicForm.PlugIn.WizardForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.ServiceHelper.PLN;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm.WizardForm
{
    /// <summary>
    /// 计划运算需求范围过滤向导表单插件
    /// </summary>
    public partial class MrpComputeWizardPlugIn : AbstractWizardFormPlugIn
    {
        /// <summary>
        /// 用计划方案中的需求组织过滤已选的预测订单，并填充需求订单分录
        /// </summary>
        /// <param name="planSchemeId"></param>
        private void FillOrderListFromFoList(long planSchemeId)
        {
            //不卡预测范围，获取已选的预测订单
            List<string> entryIds = showOption.BillInfos.Where(c => c.FormID.EqualsIgnoreCase("PLN_FORECAST")).Select(c => c.EntryID).ToList();
            // Holds the forecast entry ids allowed by the plan scheme; it stays empty when
            // planSchemeId is 0, and the second join is then not added at all.
            List<long> spPKValueTwo = new List<long>();
            #region 方案过滤条件
            if (planSchemeId != 0)
            {
                PlanSchemaDataView schemeData = (PlanSchemaDataView)PlanSchemaServiceHelper.LoadSchemaData(this.Context, planSchemeId);
                // Only data-source options that are selected and whose FormType is "1" count; when
                // there are none, the method returns before the grid is cleared or filled, so the
                // grid keeps its current rows.
                List<object> dsLst = schemeData.DSOptionList.Where(c => c.IsSelect && c.FormType == 1.ToString()).Select(c => (object)c).ToList();
                if (dsLst.IsEmpty())
                {
                    return;
                }
                // Every plan area option contributes its demand organization id; the service uses
                // these to narrow the forecast entries.
                List<long> DemOrgIDLst = schemeData.PlanAreaOptionList.Select(c => c.DemandOrgId_Id).ToList();
                bool isPlanOrgCtrl = false;
                // Organization control is switched on only when FIsMpsPlan is checked and
                // FIsMrpPlan is not, for example a run that plans MPS alone.
                if (!MFGBillUtil.GetValue<bool>(this.View.Model, "FIsMrpPlan") && MFGBillUtil.GetValue<bool>(this.View.Model, "FIsMpsPlan"))
                {
                    isPlanOrgCtrl = true;
                }
                DynamicObjectCollection dyn = MrpWizardServiceHelper.GetFoEntryIdByFilter(this.View.Context,
                    dsLst,
                    DemOrgIDLst,
                    isPlanOrgCtrl,
                    false);
                // A null or empty service result leaves spPKValueTwo empty, which is handled when
                // the second join is built.
                if (dyn != null && dyn.Count > 0)
                {
                    spPKValueTwo = dyn.Select(c => Convert.ToInt64(c["fentryid"])).ToList();
                }
            }

            #endregion


            QueryBuilderParemeter param = new QueryBuilderParemeter
            {
                FormId = "PLN_FORECAST",
                SelectItems = SelectorItemInfo.CreateItems("FForeOrgId",
                    "FSupplyOrgId",
                    "FID",
                    "FBillNo",
                    "FFORMID",
                    "FDocumentStatus",
                    "FEntity_FEntryID",
                    "FEntity_FSeq",
                    "FMaterialID",
                    "FStartDate",
                    "FQty",
                    "FUnitID",
                    "FPriority",
                    "FReserveType",
                    "FBomID",
                    "FAuxPropId"
                    )
            };
            // Joins the forecast entry id to the rows that fn_StrSplit produces from the
            // comma-split @spPKValueOne parameter, which carries the ids selected earlier.
            ExtJoinTableDescription spOne = new ExtJoinTableDescription
            {
                TableName = $"table(fn_StrSplit(@spPKValueOne,',',1))",
                TableNameAs = "spOne",
                FieldName = "FId",
                ScourceKey = "FEntity_FEntryId"
            };
            param.ExtJoinTables.Add(spOne);
            // Distinct drops duplicate entry ids before the array is bound as the join parameter.
            param.SqlParams.Add(new SqlParam("@spPKValueOne", KDDbType.Object, entryIds.Distinct().ToArray()));

            //计划方案选中需求组织 只卡预测单数据
            if (planSchemeId != 0)
            {
                // An empty list becomes {0} so the parameter still carries a value; the join then
                // lines up only with an entry whose id is 0.
                if (spPKValueTwo.IsEmpty()) spPKValueTwo.Add(0);
                ExtJoinTableDescription spTwo = new ExtJoinTableDescription
                {
                    TableName = $"table(fn_StrSplit(@spPKValueTwo,',',1))",
                    TableNameAs = "spTwo",
                    FieldName = "FId",
                    ScourceKey = "FEntity_FEntryId"
                };
                param.ExtJoinTables.Add(spTwo);
                param.SqlParams.Add(new SqlParam("@spPKValueTwo", KDDbType.Object, spPKValueTwo.Distinct().ToArray()));
            }

            bool onlyShowUnCalcSO = MFGBillUtil.GetValue<bool>(this.View.Model, "FIsOnlyShowUnCalcSO");
            if (onlyShowUnCalcSO)
            {
                // Excludes any forecast entry that already has a reserve-link row recording it as
                // demand from PLN_FORECAST; t1 is the entry table's alias in the generated SQL.
                param.FilterClauseWihtKey = $@" not exists (select 1 from T_PLN_RESERVELINK re where re.FDEMANDFORMID ='PLN_FORECAST' and t1.FEntryId=re.FINTDEMANDENTRYID ) ";
            }

            //只显示尚未计算的需求单遵从需求范围的模型控制
            bool onlyShowNoCalcDemandBill = MFGBillUtil.GetValue<bool>(this.View.Model, "FIsOnlyNoCalDemandBill");
            if (onlyShowNoCalcDemandBill)
            {
                // Combines with the earlier clause: with both options on, the filter reads "not
                // exists (...) AND FISMRPCAL='0'"; with only this one on, it is just
                // "FISMRPCAL='0'".
                param.FilterClauseWihtKey = string.IsNullOrWhiteSpace(param.FilterClauseWihtKey)
                    ? $@" FISMRPCAL='0' "
                    : param.FilterClauseWihtKey + " AND " + $@" FISMRPCAL='0' ";
            }

            // The start date depends on the plan scheme, so the same wizard can yield different
            // ranges for different schemes.
            DateTime startDate = GetStartDate(this.View.Context, planSchemeId);
            DateTime endDate = GetEndDate();

            // Builds three date tests joined by OR inside parentheses: FStartDate against the
            // range, FEndDate against the range, and a test that uses both fields together; a row
            // passes if any one test holds.
            StringBuilder sbFilter = new StringBuilder();
            sbFilter.AppendLine(" ( ");
            sbFilter.AppendFormat("   {0}", GetDateFieldFilterString("FStartDate", startDate, endDate));
            sbFilter.AppendFormat("  OR {0}", GetDateFieldFilterString("FEndDate", startDate, endDate));
            sbFilter.AppendFormat(" OR {0}", GetDateFieldFilterString("FStartDate", "FEndDate", startDate, endDate));
            sbFilter.AppendLine(" ) ");
            // The date filter is always applied, and it is ANDed after any "not yet calculated"
            // clauses.
            param.FilterClauseWihtKey = string.IsNullOrWhiteSpace(param.FilterClauseWihtKey)
                ? sbFilter.ToString()
                : param.FilterClauseWihtKey + " AND " + sbFilter.ToString();

            DynamicObjectCollection dyns = QueryServiceHelper.GetDynamicObjectCollection(this.View.Context, param);

            //需求订单分录
            EntryEntity entity = this.View.BillBusinessInfo.GetEntryEntity("FEntity");
            Field idField = this.View.BillBusinessInfo.GetField("FRelationFormId");
            Field entryIdField = this.View.BillBusinessInfo.GetField("FRelationInterId");
            Field billNoField = this.View.BillBusinessInfo.GetField("FRelationBillNo");
            Field metroidField = this.View.BillBusinessInfo.GetField("FRelationEntryId");
            Field seqField = this.View.BillBusinessInfo.GetField("FRelationSeqNo");
            Field mField = this.View.BillBusinessInfo.GetField("FMaterialId");
            Field dateField = this.View.BillBusinessInfo.GetField("FDemandDate");
            Field qtyField = this.View.BillBusinessInfo.GetField("FQty");
            Field uField = this.View.BillBusinessInfo.GetField("FUnitID");
            Field priField = this.View.BillBusinessInfo.GetField("FPriority");
            Field resverField = this.View.BillBusinessInfo.GetField("FReserveType");
            Field bomField = this.View.BillBusinessInfo.GetField("FBomId");
            Field demandOrgField = this.View.BillBusinessInfo.GetField("FDemandOrgId"); // 需求组织
            Field supplyOrgField = this.View.BillBusinessInfo.GetField("FSupplyOrgId"); // 供应组织
            Field advConField = this.View.BillBusinessInfo.GetField("FAUXPROPID");

            // Rows without data are removed first; new rows are appended to the entity's existing
            // collection.
            View.Model.ClearNoDataRow();
            DynamicObjectCollection orderDyn = View.Model.GetEntityDataObject(entity);
            //模拟计划单据数据，用于带出需求优先级
            DynamicObject materialInfo;
            // materialInfo stays null when the option has no simulated-bill variable, and priority
            // then comes from the forecast itself.
            showOption.Option.TryGetVariableValue<DynamicObject>("SIMMRP_SIMBILLDATAKEY",out materialInfo);

            int seq = 1;
            foreach (DynamicObject dynamic in dyns)
            {
                 DynamicObject dataobj = new DynamicObject(entity.DynamicObjectType);
                // A sequence number is written only when the entry entity defines a sequence
                // property; seq counts from 1 over the query rows.
                if (entity.SeqDynamicProperty != null) entity.SeqDynamicProperty.SetValue(dataobj, seq);

                long foEntryId = Convert.ToInt64(dynamic["FEntity_FEntryID"]);

                // The form id, bill id, bill number, entry id and entry sequence of the forecast
                // are copied into the relation fields, so each grid row points back to its source
                // entry.
                dataobj.SetDynamicObjectItemValue(idField, dynamic["FFORMID"]);
                dataobj.SetDynamicObjectItemValue(entryIdField, dynamic["FID"]);
                dataobj.SetDynamicObjectItemValue(billNoField, dynamic["FBillNo"]);
                dataobj.SetDynamicObjectItemValue(metroidField, foEntryId);
                dataobj.SetDynamicObjectItemValue(seqField, dynamic["FEntity_FSeq"]);
                dataobj.SetDynamicObjectItemValue(mField, dynamic["FMaterialID"]);
                dataobj.SetDynamicObjectItemValue(dateField, dynamic["FStartDate"]);
                dataobj.SetDynamicObjectItemValue(qtyField, dynamic["FQty"]);
                dataobj.SetDynamicObjectItemValue(uField, dynamic["FUnitID"]);
                bool modified = false;
                if (!ObjectUtils.IsNullOrEmpty(materialInfo))
                {
                    DynamicObjectCollection simBillEntry = materialInfo.GetDynamicValue<DynamicObjectCollection>("SimuMrpBillEntry", null);
                    // Picks the first simulated entry whose demand form is PLN_FORECAST and whose
                    // DemandEntryId equals this entry id; for example, forecast entry 1001 matches
                    // only a simulated row with DemandEntryId 1001.
                    var simBillData = simBillEntry.FirstOrDefault(w => StringUtils.EqualsIgnoreCase(w.GetDynamicValue<string>("FDemandFormId_Id", null), "PLN_FORECAST") && w.GetDynamicValue<long>("DemandEntryId", 0L).Equals(foEntryId));
                    if (!ObjectUtils.IsNullOrEmpty(simBillData))
                    {
                        modified = true;
                        // The simulated Priority overrides the forecast priority and defaults to 0
                        // when the property is absent.
                        dataobj.SetDynamicObjectItemValue(priField, simBillData.GetDynamicValue<int>("Priority", 0));
                    }
                }
                // With no simulated match, or no simulated data at all, the priority stored on the
                // forecast row is used.
                if (!modified)
                {
                    dataobj.SetDynamicObjectItemValue(priField, dynamic["FPriority"]);
                }
                dataobj.SetDynamicObjectItemValue(resverField, dynamic["FReserveType"]);
                dataobj.SetDynamicObjectItemValue(bomField, dynamic["FBomID"]);
                // The forecast organization becomes the row's demand organization.
                dataobj.SetDynamicObjectItemValue(demandOrgField, dynamic["FForeOrgId"]);
                dataobj.SetDynamicObjectItemValue(supplyOrgField, dynamic["FSupplyOrgId"]);
                dataobj.SetDynamicObjectItemValue(advConField, dynamic["FAuxPropId"]);
                orderDyn.Add(dataobj);
                seq++;
            }
            // Loads the referenced base-data objects (material, unit, BOM and so on) for every row
            // before UpdateView redraws the grid.
            DBServiceHelper.LoadReferenceObject(this.View.Context, orderDyn.ToArray(), entity.DynamicObjectType, false);
            this.View.UpdateView("FEntity");
        }
    }
}
