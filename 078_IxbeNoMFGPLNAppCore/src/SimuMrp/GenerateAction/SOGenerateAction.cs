/*
 * Creates sales orders from simulated MRP demand rows. Demand rows are grouped by demand
 * organization and customer. For each group, the header is filled from a demand row, and each
 * demand row fills one order entry with material, unit, quantity and delivery date. After each of
 * these steps, the base mapping is applied. Afterwards, RecordRelation copies the source bill
 * number and row sequence into the paired rows.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.Common;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.PLN.App;
using IxbeNo.MFG.PLN.App.Core.SimuMrp;
using System.Collections.Generic;

namespace IxbeNo.MFG.PLN.App.Core.SimuMrp.GenerateAction
{
    /// <summary>
    /// 销售订单生成
    /// </summary>
    public class SOGenerateAction : AbstractGenerateAction
    {
        /// <summary>
        /// The sales order form id is handed to the base class, so the generated bills are sales
        /// orders.
        /// </summary>
        public SOGenerateAction(Context ctx) : base(ctx, "SAL_SaleOrder")
        {

        }

        public override string EntryKey
        {
            get
            {
                return "FSaleOrderEntry";
            }
        }

        public override string MfgFieldMapModelId
        {
            get
            {
                return "42205";
            }
        }

        /// <summary>
        /// 获取需求数据分组键
        /// 需按照B需求组织 + CP客户  进行分组汇总
        /// </summary>
        /// <param name="demandRow"></param>
        /// <returns></returns>
        protected override DynamicObjectGroupKey.Key GetDemandDataGroupKey(DynamicObject demandRow)
        {
            // The key is built from the demand organization and customer fields of the simulation
            // entry. For example, two rows with organization 100 and customer 7 share one key,
            // while a row with customer 8 gets its own key.
            DynamicObjectGroupKey key = new DynamicObjectGroupKey(new string[] { "FDemandOrgId", "FCustID" }, SimuBillMeta.BusinessInfo, "FSimuMrpBillEntry");
            return key.GetKey(demandRow);
        }

        /// <summary>
        /// 映射头字段，此方法只执行一次
        /// </summary>
        /// <param name="targetBillView"></param>
        /// <param name="targetBillData"></param>
        /// <param name="simuDemandRow"></param>
        /// <param name="lstHeadFieldMap"></param>
        public override void MapTargetHeadFieldValue(IBillView targetBillView, DynamicObject targetBillData, DynamicObject simuDemandRow, List<FieldMapHandle> lstHeadFieldMap)
        {
            // Each ID is read with a default of 0 when it is missing. The sales organization is
            // assigned, and its update service runs before the customer, salesman and bill type
            // are set, so that update logic has finished before those fields are filled.
            targetBillView.Model.SetItemValueByID("FSaleOrgId", simuDemandRow.GetDynamicValue<long>("DemandOrgId_Id", 0L), -1);
            targetBillView.InvokeFieldUpdateService("FSaleOrgId", -1);
            targetBillView.Model.SetItemValueByID("FCustId", simuDemandRow.GetDynamicValue<long>("CustID_Id", 0L), -1);
            targetBillView.Model.SetItemValueByID("FSalerId", simuDemandRow.GetDynamicValue<long>("SalerId_Id", 0L), -1);
            targetBillView.Model.SetItemValueByID("FBillTypeID", simuDemandRow.GetDynamicValue<string>("BillTypeId_Id"), -1);
            string billNo = string.Empty;
            // The parent of a demand row is its simulation bill. When there is no parent, billNo
            // stays empty and the note is formatted with an empty number.
            DynamicObject demandBill = simuDemandRow.Parent as DynamicObject;
            if (!ObjectUtils.IsNullOrEmpty(demandBill))
            {
                billNo = demandBill.GetDynamicValue<string>("BillNo");
            }
            var notes = string.Format(ResManager.LoadKDString("计划模拟{0}生成", "0151515153522000028293", SubSystemType.MF), billNo);
            targetBillView.Model.SetValue("FNote", notes, -1);
            // The base mapping runs after these fixed assignments. Anything it writes to the same
            // fields is the final value.
            base.MapTargetHeadFieldValue(targetBillView, targetBillData, simuDemandRow, lstHeadFieldMap);
        }

        /// <summary>
        /// 映射体字段
        /// 注意，此方法一个组里循环几行执行几次
        /// </summary>
        /// <param name="targetBillView"></param>
        /// <param name="targetRowIndex"></param>
        /// <param name="simuDemandRow"></param>
        /// <param name="lstEntryFiledMap"></param>
        public override void MapTargetEntryFieldValue(IBillView targetBillView, int targetRowIndex, DynamicObject targetEnryRowData, DynamicObject simuDemandRow, List<FieldMapHandle> lstEntryFiledMap)
        {
            // The material is set first and its update service is invoked before the unit is
            // assigned. The unit from the demand row is therefore written after any
            // material-driven changes.
            targetBillView.Model.SetItemValueByID("FMaterialId", simuDemandRow.GetDynamicValue<long>("MaterialID_Id", 0L), targetRowIndex);
            targetBillView.InvokeFieldUpdateService("FMaterialId", targetRowIndex);
            targetBillView.Model.SetItemValueByID("FUnitID", simuDemandRow.GetDynamicValue<long>("UnitID_Id", 0L), targetRowIndex);
            var billViewService = targetBillView as IBillViewService;
            // Quantity and delivery date go through the view service's UpdateValue rather than a
            // plain model assignment. The date is read without a default value.
            billViewService.UpdateValue("FQty", targetRowIndex, simuDemandRow.GetDynamicValue<decimal>("DemandQty", 0));
            billViewService.UpdateValue("FDeliveryDate", targetRowIndex, simuDemandRow.GetDynamicValue<System.DateTime>("DemandDate"));
            base.MapTargetEntryFieldValue(targetBillView, targetRowIndex, targetEnryRowData, simuDemandRow, lstEntryFiledMap);
        }

        /// <summary>
        /// 记录上下级关联
        /// </summary>
        public override void RecordRelation(Dictionary<DynamicObject, DynamicObject> rowMap, Kingdee.BOS.Core.Metadata.EntityElement.Entity targetEntry)
        {
            // The base relation is recorded first. Then each key row receives values from its
            // paired value row: the bill number of the value row's parent, only when a parent
            // exists, and the value row's Seq.
            base.RecordRelation(rowMap, targetEntry);
            foreach (KeyValuePair<DynamicObject, DynamicObject> row in rowMap)
            {
                //B单单据编号
                if (!ObjectUtils.IsNullOrEmpty((row.Value.Parent)))
                {
                    row.Key["DemandBillNo"] = (row.Value.Parent as DynamicObject)["BillNo"];
                }
                //C单行序号
                row.Key["DemandEntrySeq"] = row.Value["Seq"];
            }
        }

        /// <summary>
        /// A new list with a single common-level error, tied to the material field, is returned on
        /// every call.
        /// </summary>
        public override List<ValidationErrorInfo> GetValidationErrorInfos()
        {
            return new List<ValidationErrorInfo>
                {
                    new ValidationErrorInfo("FMaterialId","0",0,0,"0","销售订单生成失败，,请检查是否存在交互式校验!","生成失败",ErrorLevel.CommonError)
                };
        }
    }
}
