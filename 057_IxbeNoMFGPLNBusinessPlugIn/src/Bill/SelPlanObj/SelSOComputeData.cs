/*
 * When the user finishes picking sale orders, appends one row to the FComputeEntity entry of the
 * current view for each order line that the selection context accepts. Orders are taken in
 * bill-number order and lines in sequence order, and the new rows go after any rows already in the
 * entry. Each row copies the order's bill number, form id and id, plus the line's id, sequence,
 * material and BOM. Reference data is then loaded for the whole entry and its grid is refreshed.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.Common.BusinessEntity.SCM;
using IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm.WizardForm;
using System.Data;
using System.Linq;

namespace IxbeNo.MFG.PLN.Business.PlugIn.Bill.SelPlanObj
{
    /// <summary>
    /// Overrides only the completion step of SelSODemandData; the constructor hands both arguments
    /// straight to the base.
    /// </summary>
    class SelSOComputeData : SelSODemandData
    {
        public SelSOComputeData(IDynamicFormView view, PlanSchemaDataView psDataView) : base(view, psDataView) { }

        protected override void OnSelCompleted(SelPlanObjContext dataContext)
        {
            // With no view or no selection, the entry is left untouched.
            if(dataContext.View == null || dataContext.SelDataEntities == null)
            {
                return;
            }
            // 获取当前页面的明细分录
            EntryEntity computeEntity = dataContext.View.BillBusinessInfo.GetEntryEntity("FComputeEntity");
            var formIdField = dataContext.View.BillBusinessInfo.GetField("FRelationFormId");
            var billIdField = dataContext.View.BillBusinessInfo.GetField("FRelationInterId");
            var billNoField = dataContext.View.BillBusinessInfo.GetField("FRelationBillNo");
            var entryIdField = dataContext.View.BillBusinessInfo.GetField("FRelationEntryId");
            var entrySeqField = dataContext.View.BillBusinessInfo.GetField("FRelationEntrySeq");
            var materialField = dataContext.View.BillBusinessInfo.GetField("FRelationMaterialId");
            var workCalField = dataContext.View.BillBusinessInfo.GetField("FRelationWorkCalId");
            var bomField = dataContext.View.BillBusinessInfo.GetField("FBBomId");

            // Rows are appended to the model's live collection, so existing rows stay and new ones
            // follow them.
            DynamicObjectCollection li = dataContext.View.Model.GetEntityDataObject(computeEntity);
            // 按单据头编码排序，然后构造分录数据
            var items = dataContext.SelDataEntities.OrderBy(o => ((SaleOrder)o).BillNo);
            int startRowNo = li.Count + 1;
            foreach (DynamicObject hItem in items)
            {
                var head = (SaleOrder)hItem;
                var entryItems = head.SaleOrderEntryList.OrderBy(o => o.Seq);
                foreach (SaleOrder.SaleOrderEntry entryItem in entryItems)
                {
                    // Order and line ids are compared as strings; a rejected line adds no row.
                    if (!dataContext.IsValidRow(head.Id.ToString(), entryItem.Id.ToString()))
                    {
                        continue;
                    }
                    // The row is built from the entry's own DynamicObjectType so it can join li.
                    MrpCalcBillView.ComputeData objEntry = new DynamicObject(computeEntity.DynamicObjectType);
                    objEntry.RelationBillNo = head.BillNo;
                    objEntry.RelationFormId_Id = head.FFormId;
                    objEntry.RelationInterId = head.Id.ToString();
                    objEntry.RelationEntryId = entryItem.Id.ToString();
                    objEntry.RelationEntrySeq = entryItem.Seq;
                    objEntry.RelationMaterialId_Id = entryItem.MaterialId_Id;
                    // The work calendar is not taken from the order line; it is set to 0.
                    objEntry.WorkCalId_Id = 0;
                    objEntry.BomId_Id = entryItem.BomId_Id;
                    li.Add(objEntry);
                    startRowNo++;
                }
            }
            // Runs over every row in li, old and new, before the grid is redrawn.
            DBServiceHelper.LoadReferenceObject(dataContext.View.Context, li.ToArray(), computeEntity.DynamicObjectType, false);
            dataContext.View.UpdateView(computeEntity.Key);
        }

    }
}
