/*
 * Builds the demand rows of a simulated MRP bill from the forecast bills the user selects. The
 * class extends SelFODemandData and overrides four of its hooks. Its end date comes from a
 * settable property, its entry filter adds one order-policy condition to the base filter, and its
 * metadata is cut down to the forecast fields it reads. After selection, each valid forecast entry
 * is copied into a new row of the "FSimuMrpBillEntry" grid, after any rows already there. Customer
 * properties and references are then loaded, and the grid is refreshed.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.Common.BusinessEntity.SCM;
using Kingdee.BOS;
using IxbeNo.Core.MFG.EntityHelper;
using Kingdee.BOS.Core.Metadata.FieldElement;

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm.WizardForm.SelPlanObj
{
    /// <summary>
    /// 根据模拟MRP参数的选单，选择计划对象源数据
    /// </summary>
    internal class SelFoDataBySimuMrp : SelFODemandData
    {
        /// <summary>
        /// Passes the view and plan schema data view straight to the base class; no extra state is
        /// set here.
        /// </summary>
        public SelFoDataBySimuMrp(IDynamicFormView view, PlanSchemaDataView psDataView)
            : base(view, psDataView)
        {
            
        }

        /// <summary>
        /// Passes context, view, schema view, the MPS-only flag and the optional bill list
        /// unchanged to the base constructor.
        /// </summary>
        public SelFoDataBySimuMrp(Context ctx, IDynamicFormView view, PlanSchemaDataView psDataView, bool isOnlyMpsMaterial, List<OriBillInfo> bills = null)
            : base(ctx,view, psDataView, isOnlyMpsMaterial,bills)
        {
            
        }
        
        /// <summary>
        /// Caller-set end date that GetEndDate returns; if it is never assigned, it stays
        /// DateTime.MinValue.
        /// </summary>
        public DateTime EneTime { get; set; }

        /// <summary>
        /// Overrides the base hook so the end date comes from EneTime instead of being computed by
        /// the base class.
        /// </summary>
        protected override DateTime GetEndDate()
        {
            return this.EneTime;
        }

        /// <summary>
        /// Takes the filter text built by the base class and appends one more condition, so entries
        /// whose t3.FORDERPOLICY equals '3' are left out.
        /// </summary>
        public override string GetFoEntryIdFilterString(List<object> dsOptionList, List<long> orgs, bool isOnlyMpsMaterial,bool isFromWriteOff = false)
        {
            string filter = base.GetFoEntryIdFilterString(dsOptionList, orgs, isOnlyMpsMaterial,isFromWriteOff);
            return filter + "AND t3.FORDERPOLICY<>'3' ";
        }

        protected override BusinessInfo OnPrepareSubBusinessInfo()
        {
            // Builds a sub business info from only these field keys; the values copied in
            // OnSelCompleted are read from fields with matching names.
            return _formMetadata.BusinessInfo.GetSubBusinessInfo(new List<string>
            {
                "FForeOrgId",
                "FCustID",
                "FBillNo",
                "FBillTypeID",
                "FSeq",
                "FMaterialID",
                "FUnitID",
                "FQty",
                "FBaseQty",
                "FBaseUnitID",
                "FStartDate",
                "FPriority",
                "FSupplyOrgId",
                "FBomID",
                "FAuxPropId",
                "FMtoNo",
                "FReserveType",
                "FStockOrgId",
                "FOwnerTypeId",
                "FOwnerId"
            });
        }

        /// <summary>
        /// Appends one grid row for each selected, valid forecast entry; rows already in the grid
        /// are kept.
        /// </summary>
        protected override void OnSelCompleted(SelPlanObjContext dataContext)
        {
            // Nothing is added when there is no view or no selection.
            if (dataContext.View == null || dataContext.SelDataEntities == null)
            {
                return;
            }

            EntryEntity entryEntity = dataContext.View.BillBusinessInfo.GetEntryEntity("FSimuMrpBillEntry");
            DynamicObjectCollection dycSaDemand =
                dataContext.View.Model.GetEntityDataObject(entryEntity);

            // Sorts the bills by bill number, so rows are added in bill-number order and, within a
            // bill, in entry-sequence order.
            List<DynamicObject> bills = dataContext.SelDataEntities.OrderBy(o => ((SaleOrder)o).BillNo).ToList();

            // New rows are numbered from the current count plus one; for example, with 3 existing
            // rows the first new row gets seq 4.
            int seq = dycSaDemand.Count + 1;
            //记录原始订单行的数量
            int rowCount = dycSaDemand.Count - 1;
            foreach (var item in bills)
            {
                PlnForecastBillView bill = (PlnForecastBillView)item;
                var entries = bill.PLN_FORECASTENTRYList.OrderBy(o => o.Seq).ToList();
                foreach (var foEntry in entries)
                {
                    // Skips entries that the selection context does not accept for this bill id
                    // and entry id pair.
                    if (!dataContext.IsValidRow(bill.Id.ToString(), foEntry.Id.ToString()))
                    {
                        continue;
                    }

                    // Each row is created from the entry entity's own type, so it has the grid's
                    // properties.
                    DynamicObject dyDemand = new DynamicObject(entryEntity.DynamicObjectType);
                    // Sets the row number only when the entity defines a sequence property.
                    if (entryEntity.SeqDynamicProperty != null)
                    {
                        entryEntity.SeqDynamicProperty.SetValue(dyDemand, seq);
                    }

                    // Every row taken from a forecast is a demand of an existing bill (type "B", as SimuMrpBillEdit reads it).
                    dyDemand.SetDynamicObjectItemValue("DemandType", Enums.PLN_MrpModel.Enu_SimuMrpDemandType.B.ToString());

                    dyDemand.SetDynamicObjectItemValue("CustID_Id", foEntry.CustID_Id); 
                    dyDemand.SetDynamicObjectItemValue("DemandOrgId_Id", bill.ForeOrgId_Id);
                    dyDemand.SetDynamicObjectItemValue("FDemandFormId_Id", "PLN_FORECAST");
                    dyDemand.SetDynamicObjectItemValue("DemandInterId", bill.Id);
                    dyDemand.SetDynamicObjectItemValue("DemandBillNo", bill.BillNo);
                    dyDemand.SetDynamicObjectItemValue("BillTypeId_Id", bill.BillTypeID_Id);
                    dyDemand.SetDynamicObjectItemValue("DemandEntrySeq", foEntry.Seq);
                    dyDemand.SetDynamicObjectItemValue("DemandEntryId", foEntry.Id);
                    dyDemand.SetDynamicObjectItemValue("MaterialID_Id", foEntry.MaterialID_Id);
                    dyDemand.SetDynamicObjectItemValue("UnitID_Id", foEntry.UnitID_Id);
                    dyDemand.SetDynamicObjectItemValue("DemandQty", foEntry.Qty);
                    dyDemand.SetDynamicObjectItemValue("BaseUnitID_Id", foEntry.BaseUnitID_Id);
                    dyDemand.SetDynamicObjectItemValue("BaseDemandQty", foEntry.BaseQty);
                    dyDemand.SetDynamicObjectItemValue("DemandDate", foEntry.StartDate);
                    dyDemand.SetDynamicObjectItemValue("Priority", foEntry.Priority);
                    // Supply org, stock org and owner values are read through the entry's
                    // DataEntity indexer rather than typed properties.
                    dyDemand.SetDynamicObjectItemValue("SupplyOrgId_Id", foEntry.DataEntity["SupplyOrgId_Id"]);
                    dyDemand.SetDynamicObjectItemValue("BomID_Id", foEntry.BomID_Id);
                    dyDemand.SetDynamicObjectItemValue("AuxPropId_Id", foEntry.AuxPropId_Id);
                    dyDemand.SetDynamicObjectItemValue("MtoNo", foEntry.MtoNo);
                    dyDemand.SetDynamicObjectItemValue("ReserveType", foEntry.ReserveType);
                    dyDemand.SetDynamicObjectItemValue("StockOrgId_Id", foEntry.DataEntity["StockOrgId_Id"]);
                    dyDemand.SetDynamicObjectItemValue("OwnerTypeId", foEntry.DataEntity["OwnerTypeId"]);
                    dyDemand.SetDynamicObjectItemValue("OwnerId_Id", foEntry.DataEntity["OwnerId_Id"]);
                    dycSaDemand.Add(dyDemand);
                    seq++;
                }
            }
            //如果有新增的订单，要更新需求方客户属性
            if (seq > rowCount + 2)
            {
                // Runs only if at least one row was added; with 3 existing rows, seq starts at 4
                // and rowCount is 2, so seq must pass 4. rowCount is the index of the last
                // original row, or -1 for an empty grid.
                this.LoadSimDemCustPropertyByEFM(dataContext, rowCount);
            }
            // Loads the referenced objects for every row in the collection, old and new, using the
            // ids set above. The grid is then refreshed so the new rows appear.
            DBServiceHelper.LoadReferenceObject(dataContext.View.Context, dycSaDemand.ToArray(), entryEntity.DynamicObjectType, false);
            dataContext.View.UpdateView("FSimuMrpBillEntry");
        }
    }
}
