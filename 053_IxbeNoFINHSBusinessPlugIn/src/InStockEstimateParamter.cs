/*
 * A small dialog asks the user to pick how estimate prices are fetched, then hands the chosen
 * radio value back to the parent as a string.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Resource;
using System;

namespace IxbeNo.FIN.HS.Business.PlugIn
{
    /// <summary>
    /// 暂估价格取价参数
    /// </summary>
    public class InStockEstimateParamter : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// Stays empty when the parent does not pass BillForm.
        /// </summary>
        private string BillForm = string.Empty;

        public override void AfterCreateNewData(EventArgs e)
        {
            base.AfterCreateNewData(e);
            object customParameter = base.View.OpenParameter.GetCustomParameter("BillForm");
            if (customParameter != null)
            {
                BillForm = customParameter.ToString();
            }
        }

        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            if (base.Context.IsStandardEdition())
            {
                // In the standard edition the price-list option is disabled, so it cannot be
                // chosen.
                base.View.GetControl("FORGPALAPRICELIST").Enabled = false;
            }
        }

        public override void ButtonClick(ButtonClickEventArgs e)
        {
            if (e.Key.ToUpperInvariant() == "FCMDOK")
            {
                string Text = string.Empty;
                Text = base.View.Model.GetValue("FRadioGroup").ToString();
                // With no option selected, a message is shown and the click is cancelled, so the
                // dialog stays open.
                if (string.IsNullOrWhiteSpace(Text))
                {
                    base.View.ShowMessage(ResManager.LoadKDString("请选择引入单价参数！", "003043000010731", SubSystemType.FIN, new object[0]));
                    e.Cancel = true;
                }
                else
                {
                    // The value is returned before Close so the parent receives it.
                    base.View.ReturnToParentWindow(Text);
                    base.View.Close();
                }
            }
            else if (e.Key.ToUpperInvariant() == "FCMDCANCLE")
            {
                base.View.Close();
            }
        }
    }
}
