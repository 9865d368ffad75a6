/*
 * Lets the user open the stock status conversion or direct transfer bill linked to this conversion
 * bill from its bill number cell, in view mode through the base ShowBizBill. After a save it
 * redraws both linked-bill entries.
 */
using System.ComponentModel;
using Kingdee.BOS.Core.Bill.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;

namespace IxbeNo.MFG.PLN.Business.PlugIn.Bill.MTOINVAdjust
{
    /// <summary>
    /// 描述 MTO库存转换-表单
    /// </summary>
    [Description("MTO库存调整 - 表单")]
    public class MTOINVConvertEdit : MTOINVBaseEdit
    {
        public override void EntryButtonCellClick(EntryButtonCellClickEventArgs e)
        {
            base.EntryButtonCellClick(e);
            // The clicked field decides which entry and which id property are read, and e.Row
            // indexes that entry; an empty id opens nothing.
            if (StringUtils.EqualsIgnoreCase(e.FieldKey, "FXTBillNO"))
            {
                var entity = this.Model.DataObject["XTEntity"] as DynamicObjectCollection;
                var row = entity[e.Row];
                var billId = row.GetDynamicValue<string>("XTBillId");
                this.ShowBizBill("STK_StatusConvert", billId);
            }
            else if (StringUtils.EqualsIgnoreCase(e.FieldKey, "FDBBillNO"))
            {
                var entity = this.Model.DataObject["DBEntity"] as DynamicObjectCollection;
                var row = entity[e.Row];
                var billId = row.GetDynamicValue<string>("DBBillID");
                this.ShowBizBill("STK_TransferDirect", billId);
            }
        }

        public override void AfterSave(AfterSaveEventArgs e)
        {
            base.AfterSave(e);

            // Redraws both linked-bill grids after a save so they show the saved data.
            this.View.UpdateView("FXTEntity");
            this.View.UpdateView("FDBEntity");
        }
    }
}
