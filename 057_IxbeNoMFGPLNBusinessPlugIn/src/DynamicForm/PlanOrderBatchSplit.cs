/*
 * Floating dialog that splits one plan-order entry row into several orders of equal size.
 * OnInitialize reads the row's quantity and unit from custom parameters, and OnLoad shows them.
 * The OK button checks the entered order count and per-order quantity and sends them back to the
 * calling form as a two-element decimal list. Cancel just closes the dialog.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Resource;

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm
{
    /// <summary>
    /// 计划订单批量拆分插件
    /// </summary>
    [Description("计划订单批量拆分插件")]
    public class PlanOrderBatchSplit : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// Kept as the raw string passed in, because it is both displayed and later parsed as the
        /// upper limit for count × quantity.
        /// </summary>
        private string childQty = string.Empty;
        private string childUnit_Id = string.Empty;
        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);
            DynamicFormOpenParameter dyParam = e.Paramter;
            childQty = Convert.ToString(dyParam.GetCustomParameters()["CHILDQTY_PARAMETER"]);
            childUnit_Id = Convert.ToString(dyParam.GetCustomParameters()["CHILDUNIT_PARAMETER"]);

        }

        public override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            this.View.Model.SetValue("FSplitQty", childQty);//拆分数量
            this.View.Model.SetValue("FUnitID", childUnit_Id);//单位

        }

        public override void ButtonClick(ButtonClickEventArgs e)
        {
            base.ButtonClick(e);
            switch (e.Key.ToUpper())
            {
                case "FBTNOK":
                    this.ReturnDataToParentWindow();
                    break;
                case "FBTNCANCEL":
                    this.View.Close();
                    break;
            }
        }
        /// <summary>
        /// 将选中对象返回到调用页面
        /// </summary>
        void ReturnDataToParentWindow()
        {
            // The count goes through Convert.ToUInt16, so a value outside 0–65535 throws before it
            // reaches the checks below.
            int i = Convert.ToUInt16((this.View.Model.GetValue("FSpliteUnit")));
            decimal d = Convert.ToDecimal(this.View.Model.GetValue("FUnitQty"));

            if (i == 0 || d == 0)
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("请输入拆分单数和数量！", "015098000039924", SubSystemType.MFG), "");
                return;
            }
            // Example: with childQty 100, 3 orders of 30 (90) pass and 4 orders of 30 (120) are
            // rejected. A total below the limit is allowed, since
            // PlanOrderSplitForm.ChildOrderBatchSplit adds a remainder row.
            if (i * d > Convert.ToDecimal(childQty))
            {
                this.View.ShowErrMessage(string.Format(ResManager.LoadKDString("拆分单数*数量不能大于拆分数量{0}", "015098000039925", SubSystemType.MFG), childQty), "");
                return;
            }

            // Order matters: index 0 is the order count and index 1 the per-order quantity, which
            // is how ChildOrderBatchSplit reads them.
            List<decimal> lstReturnData = new List<decimal>();
            lstReturnData.Add(i);
            lstReturnData.Add(d);


            FormResult formResult = new FormResult(lstReturnData);//返回选择的数据
            this.View.ReturnToParentWindow(formResult);
            this.View.Close();
        }
    }
}
