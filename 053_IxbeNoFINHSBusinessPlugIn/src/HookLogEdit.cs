/*
 * Bill edit plugin whose BTNRPTCONNBILL toolbar button opens the source bill behind the current
 * entry row. It reads the row's Id and asks HookServiceHelper for the bill's form id and bill id.
 * It then opens that bill through BaseFunction.ShowBill.
 */
using System;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.FIN.Business.PlugIn;
using IxbeNo.FIN.HS.ServiceHelper;

namespace IxbeNo.FIN.HS.Business.PlugIn
{
    /// <summary>
    /// 钩稽日志编辑界面插件
    /// </summary>
    public class HookLogEdit: AbstractBillPlugIn
    {

        /// <summary>
        /// 工具条按钮点击后事件
        /// </summary>
        /// <param name="e"></param>
        public override void AfterBarItemClick(AfterBarItemClickEventArgs e)
        {
            switch (e.BarItemKey.ToUpperInvariant())
            {
                case "BTNRPTCONNBILL"://转至源单
                    this.OpenBill();
                    break;
            }
        }

        /// <summary>
        /// 打开关联的费用应付单
        /// </summary>
        private void OpenBill()
        {
            int currentRowIndex = 0;
            DynamicObject currentEntity = null;
            // With no current row in FEntity nothing is opened.
            if (!(View.Model as IDynamicFormModel).TryGetEntryCurrentRow("FEntity", out currentEntity, out currentRowIndex))
            {
                return;
            }
            // The entry Id is the key HookServiceHelper uses to find the linked bill.
            long hookLogId = Convert.ToInt64(currentEntity["Id"]);

            DynamicObject dyFormBill = HookServiceHelper.QueryBillInfoByEntryId(this.Context, hookLogId);
            // A null lookup result means no linked bill, and the click silently does nothing.
            if (dyFormBill != null)
            {
                long orgBillId = Convert.ToInt64(dyFormBill["FBILLID"]);
                string billForm = dyFormBill["FBILLFORMID"].ToString(); //单据标识
                BaseFunction.ShowBill(View, billForm, orgBillId);
            }

        }
    }
}
