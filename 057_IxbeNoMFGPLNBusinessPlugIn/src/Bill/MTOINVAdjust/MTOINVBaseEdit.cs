/*
 * Shared form base for the MTO inventory adjustment bills: it caps an edited available quantity at
 * the row's FQty, and it opens a linked business bill read-only as a child page of the current
 * view.
 */
using System;
using System.ComponentModel;

using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Util;
using IxbeNo.MFG.BusinessCommon.BillPlugIn;
using IxbeNo.Core.MFG.Utils;

namespace IxbeNo.MFG.PLN.Business.PlugIn.Bill.MTOINVAdjust
{
    /// <summary>
    /// 描述  MTO库存调整-表单基类
    /// </summary>
    [Description("MTO库存调整 - 表单基类")]
    public class MTOINVBaseEdit : AbstractMFGBillPlugIn
    {
        /// <summary>
        /// Rejects a new value above FQty in the same row. For example, with FQty 10, a new value
        /// of 12 is cancelled and 10 is kept; a null value converts to 0 and passes.
        /// </summary>
        protected void BeforeAvbQtyUpdate(BeforeUpdateValueEventArgs e)
        {
            decimal orgAvbQty = MFGBillUtil.GetValue<decimal>(this.View.Model, "FQty", e.Row);
            if (Convert.ToDecimal(e.Value) > orgAvbQty)
            {
                e.Cancel = true;
            }
        }

        /// <summary>
		/// 显示业务单据
		/// </summary>
		/// <param name="formId">业务单据标识</param>
		/// <param name="billId">单据ID</param>
		protected void ShowBizBill(string formId, string billId)
        {
            // A blank, empty or null id has no bill to open, so nothing is shown.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(billId))
            {
                return;
            }
            var param = new BillShowParameter
            {
                FormId = formId,
                Status = OperationStatus.VIEW,
                ParentPageId = this.View.PageId,
                PKey = billId
            };
            this.View.ShowForm(param);
        }
    }
}
