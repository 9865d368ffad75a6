/*
 * Backs a dialog that collects an opinion text and returns it to the opening form. OK passes a
 * two-item list to the parent window, the fixed flag "2" and then the text, and closes the dialog;
 * Cancel only closes it, so the parent receives no list.
 */
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Business.Bill.PlugIn.BillStatus
{
    /// <summary>
    /// 反审核单据理由界面
    /// </summary>
    public class UnAuditIdeaPlugIn : AbstractDynamicFormPlugIn
    {
        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);
        }

        public override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
        }

        /// <summary>
        /// The key is upper-cased before matching, so keys compare without regard to case; unknown
        /// keys are ignored.
        /// </summary>
        public override void ButtonClick(ButtonClickEventArgs e)
        {
            //点击确认按钮或者关闭按钮
            switch (e.Key.ToUpper())
            {
                case "FBTNOK":          //确定
                    //关闭窗体并并返回数据
                    this.View.ReturnToParentWindow(GetReturnData());
                    this.View.Close();

                    break;

                case "FBTNCANCEL":      //取消
                    this.View.Close();          //关闭窗体

                    break;
            }
        }

        private object GetReturnData()
        {
            List<object> lstReturn = new List<object>();
            lstReturn.Add("2");         //标示为单据反审核

            // An empty field gives an empty string, so the second item is always present.
            if (this.Model.GetValue("FIdea") != null)
            {
                lstReturn.Add(this.Model.GetValue("FIdea").ToString());
            }
            else
            {
                lstReturn.Add("");
            }

            return lstReturn;
        }
    }
}
