/*
 * Fills the simulation MRP bill's demand grid from sales orders picked in the selection wizard,
 * taking the selection itself from SelSODemandData and changing two steps: the end date it hands
 * back and what happens once the pick is done. The caller must set EneTime before selection runs,
 * since GetEndDate returns it unchanged. On completion, one demand row per accepted order line is
 * appended to the open view's entry, extra properties are loaded for the new rows, reference
 * objects are loaded, and the grid is redrawn.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.Common.BusinessEntity.PLN;

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm.WizardForm.SelPlanObj
{
    /// <summary>
    /// 根据模拟MRP参数的选单，选择销售订单源数据（SelFoDataBySimuMrp 的销售订单一侧）
    /// </summary>
    internal class SelSoDataBySimuMrp : SelSODemandData
    {
        /// <summary>
        /// The fifth base argument is always false for this selector; the other arguments pass
        /// straight through, and bills is optional.
        /// </summary>
        public SelSoDataBySimuMrp(Context ctx, IDynamicFormView view, PlanSchemaDataView psDataView, bool isOnlyMpsMaterial, List<OriBillInfo> bills = null)
            : base(ctx, view, psDataView, isOnlyMpsMaterial, false, bills)
        {
        }

        /// <summary>
        /// Left unset, EneTime holds DateTime's default, the minimum value in year 1, and
        /// GetEndDate returns that.
        /// </summary>
        public DateTime EneTime { get; set; }

        /// <summary>
        /// The end date is whatever the caller put in EneTime (the simulation horizon end).
        /// </summary>
        protected override DateTime GetEndDate()
        {
            return this.EneTime;
        }

        /// <summary>
        /// The selected sales order lines become demand rows of the simulation bill (FSimuMrpBillEntry),
        /// numbered after the rows already there, in bill number and line order.
        /// </summary>
        protected override void OnSelCompleted(SelPlanObjContext dataContext)
        {
            // An empty selection passes this check and simply adds no rows.
            if (dataContext.View == null || dataContext.SelDataEntities == null)
            {
                return;
            }
            EntryEntity entryEntity = dataContext.View.BillBusinessInfo.GetEntryEntity("FSimuMrpBillEntry");
            DynamicObjectCollection dycSaDemand = dataContext.View.Model.GetEntityDataObject(entryEntity);
            // Bills are ordered by number as text, so "SO10" sorts before "SO9"; lines within a
            // bill are ordered by their numeric Seq.
            List<DynamicObject> bills = dataContext.SelDataEntities.OrderBy(o => Convert.ToString(o["BillNo"])).ToList();
            // seq numbers the new rows after the existing ones, and rowCount is the index of the
            // last existing row, -1 for an empty grid: with 3 rows, seq starts at 4 and rowCount
            // is 2.
            int seq = dycSaDemand.Count + 1;
            int rowCount = dycSaDemand.Count - 1;
            foreach (DynamicObject bill in bills)
            {
                DynamicObjectCollection entries = bill.GetDynamicObjectItemValue<DynamicObjectCollection>("SaleOrderEntry", null);
                if (entries == null)
                {
                    continue;
                }
                foreach (DynamicObject entry in entries.OrderBy(o => Convert.ToInt32(o["Seq"])))
                {
                    // Only lines the selection context accepts for this bill id and line id become
                    // rows.
                    if (!dataContext.IsValidRow(bill["Id"].ToString(), entry["Id"].ToString()))
                    {
                        continue;
                    }
                    DynamicObject dyDemand = new DynamicObject(entryEntity.DynamicObjectType);
                    // Seq is written only when the entry defines a sequence property; seq still
                    // advances for every added row.
                    if (entryEntity.SeqDynamicProperty != null)
                    {
                        entryEntity.SeqDynamicProperty.SetValue(dyDemand, seq);
                    }
                    // A sales order line is a demand of an existing bill (type "B").
                    dyDemand.SetDynamicObjectItemValue("DemandType", Enums.PLN_MrpModel.Enu_SimuMrpDemandType.B.ToString());
                    dyDemand.SetDynamicObjectItemValue("DemandOrgId_Id", bill["SaleOrgId_Id"]);
                    dyDemand.SetDynamicObjectItemValue("FDemandFormId_Id", "SAL_SaleOrder");
                    dyDemand.SetDynamicObjectItemValue("DemandInterId", bill["Id"]);
                    dyDemand.SetDynamicObjectItemValue("DemandBillNo", bill["BillNo"]);
                    dyDemand.SetDynamicObjectItemValue("DemandEntrySeq", entry["Seq"]);
                    dyDemand.SetDynamicObjectItemValue("DemandEntryId", entry["Id"]);
                    dyDemand.SetDynamicObjectItemValue("MaterialID_Id", entry["MaterialId_Id"]);
                    dyDemand.SetDynamicObjectItemValue("UnitID_Id", entry["UnitId_Id"]);
                    dyDemand.SetDynamicObjectItemValue("DemandQty", entry["Qty"]);
                    dyDemand.SetDynamicObjectItemValue("DemandDate", entry["DeliveryDate"]);
                    dyDemand.SetDynamicObjectItemValue("Priority", entry["Priority"]);
                    dyDemand.SetDynamicObjectItemValue("SupplyOrgId_Id", entry["SupplyOrgId_Id"]);
                    dyDemand.SetDynamicObjectItemValue("BomID_Id", entry["BomId_Id"]);
                    dyDemand.SetDynamicObjectItemValue("AuxPropId_Id", entry["AuxPropId_Id"]);
                    dyDemand.SetDynamicObjectItemValue("ReserveType", entry["ReserveType"]);
                    dycSaDemand.Add(dyDemand);
                    seq++;
                }
            }
            // seq exceeds rowCount + 2 (the original count + 1) only if a row was added: with 3
            // rows and 2 added, seq is 6 against 4; with none it stays 4 and the load is skipped.
            if (seq > rowCount + 2)
            {
                this.LoadSimDemCustPropertyByEFM(dataContext, rowCount);
            }
            // References are loaded for every row of the grid, old and new; UpdateView then
            // redraws the entry with the added rows.
            DBServiceHelper.LoadReferenceObject(dataContext.View.Context, dycSaDemand.ToArray(), entryEntity.DynamicObjectType, false);
            dataContext.View.UpdateView("FSimuMrpBillEntry");
        }
    }
}
