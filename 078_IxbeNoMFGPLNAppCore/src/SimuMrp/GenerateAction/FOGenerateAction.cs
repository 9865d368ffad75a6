/*
 * Builds forecast documents (PLN_FORECAST) from simulated-plan demand rows. Rows are grouped by
 * demand organization, and each group becomes one forecast with one FEntity row per demand row.
 * Fixed fields are set first: forecast org, bill type and a description naming the simulation
 * plan's bill number on the header, and material, unit, quantity and start date on each entry row.
 * The base class's configured field mapping then runs. After the base links ids, the demand rows
 * also get the parent document's bill number and the entry row's sequence number.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.Common;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.App;
using IxbeNo.MFG.PLN.Common.BusinessEntity;
using System;
using System.Collections.Generic;

namespace IxbeNo.MFG.PLN.App.Core.SimuMrp.GenerateAction
{
    /// <summary>
    /// 预测单生成逻辑实现
    /// </summary>
    public class FOGenerateAction : AbstractGenerateAction
    {
        /// <summary>
        /// Only demand rows whose demand form id is PLN_FORECAST are turned into forecasts.
        /// </summary>
        public FOGenerateAction(Context ctx):base(ctx, "PLN_FORECAST")
        {
        }

        /// <summary>
        /// The target is an entry entity, so Excute creates entry rows and takes the header fields
        /// from the first row of each group.
        /// </summary>
        public override string EntryKey
        {
            get
            {
                return "FEntity";
            }
        }

        public override string MfgFieldMapModelId
        {
            get
            {
                return "42206";
            }
        }
        /// <summary>
        /// 获取预测的分组关键字
        /// </summary>
        /// <param name="demandRow"></param>
        /// <returns></returns>
        protected override DynamicObjectGroupKey.Key GetDemandDataGroupKey(DynamicObject demandRow)
        {
            // The key uses only FDemandOrgId of FSimuMrpBillEntry, so rows with equal demand org
            // share a forecast; e.g. rows for orgs A, A, B give two forecasts, the first with two
            // entry rows.
            var groupKeys = new DynamicObjectGroupKey(new string[] { "FDemandOrgId" }, SimuBillMeta.BusinessInfo, "FSimuMrpBillEntry");
            return groupKeys.GetKey(demandRow);
        }
        /// <summary>
        ///  设置表头字段值
        /// </summary>
        /// <param name="targetBillView"></param>
        /// <param name="targetBillData"></param>
        /// <param name="simuDemandRow"></param>
        /// <param name="lstHeadFieldMap"></param>
        public override void MapTargetHeadFieldValue(IBillView targetBillView, DynamicObject targetBillData, DynamicObject simuDemandRow, List<FieldMapHandle> lstHeadFieldMap)
        {
            // Row index -1 is used for these header fields; the org is set and its update service
            // invoked before the bill type, because that update fills default values of other
            // fields.
            targetBillView.Model.SetItemValueByID("FForeOrgId", simuDemandRow.GetDynamicValue<long>("DemandOrgId_Id", 0L), -1);
            targetBillView.InvokeFieldUpdateService("FForeOrgId", -1); //会引发其他字段的默认值
            targetBillView.Model.SetItemValueByID("FBillTypeID", simuDemandRow.GetDynamicValue<string>("BillTypeId_Id", null), -1);
            // If the demand row has no parent document the bill number stays empty and the
            // description holds an empty placeholder.
            string parentBillNo = string.Empty;
            var line = simuDemandRow.Parent as DynamicObject;
            if (!ObjectUtils.IsNullOrEmpty(line))
            {
                parentBillNo = line.GetDynamicValue<string>("BillNo", null);
            }
            string remark = string.Format(
                ResManager.LoadKDString("计划模拟{0}生成", "0151515153522000028293", SubSystemType.PLN),
                        parentBillNo);
            targetBillView.Model.SetValue("FDescription", remark);
            // Configured mappings run after the fixed values, so a mapping targeting the same
            // field overrides them.
            base.MapTargetHeadFieldValue(targetBillView, targetBillData, simuDemandRow, lstHeadFieldMap);
        }

        public override void MapTargetEntryFieldValue(IBillView targetBillView, int targetRowIndex, DynamicObject targetEnryRowData, DynamicObject simuDemandRow, List<FieldMapHandle> lstEntryFiledMap)
        {
            // Values are set through the view model at targetRowIndex; missing ids default to 0.
            targetBillView.Model.SetItemValueByID("FMaterialID", simuDemandRow.GetDynamicValue<long>("MaterialID_Id", 0L), targetRowIndex);
            targetBillView.Model.SetItemValueByID("FUnitID", simuDemandRow.GetDynamicValue<long>("UnitID_Id", 0L), targetRowIndex);
            var demandQty = simuDemandRow.GetDynamicValue<decimal>("DemandQty", 0m);
            // The demand quantity goes to FQty as is, defaulting to 0 when missing.
            targetBillView.Model.SetValue("FQty", demandQty, targetRowIndex);
            // A missing demand date gives default(DateTime) as the start date.
            targetBillView.Model.SetValue("FStartDate", simuDemandRow.GetDynamicValue<DateTime>("DemandDate", default(DateTime)), targetRowIndex);

            base.MapTargetEntryFieldValue(targetBillView, targetRowIndex, targetEnryRowData, simuDemandRow, lstEntryFiledMap);
        }

        public override void RecordRelation(Dictionary<DynamicObject, DynamicObject> rowMap, Entity targetEntry)
        {
            // The base call writes the new ids first; this loop then adds the parent document's
            // BillNo and the entry row's Seq to each demand row.
            base.RecordRelation(rowMap, targetEntry);
            foreach (var kv in rowMap)
            {
                //记录需求单据单号 MRP的 目标单据增加了需求单号和分录行号
                if (!ObjectUtils.IsNullOrEmpty(kv.Value.Parent))
                {
                    // For entry rows the parent is the forecast document; without a parent
                    // DemandBillNo keeps its old value.
                    kv.Key["DemandBillNo"] = (kv.Value.Parent as DynamicObject)["BillNo"];
                }
                kv.Key["DemandEntrySeq"] = kv.Value["Seq"];
            }
        }
    }
}
