/*
 * Backs a dialog that collects a choice and an opinion text and hands both back to the form that
 * opened it. The OK button builds a two-item list, a mode flag and then the text, passes it to the
 * parent window and closes the dialog. Cancel only closes it, so the parent gets no list.
 */
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Business.Bill.PlugIn.BillStatus
{
    /// <summary>
    /// 审核单据反审核理由界面
    /// </summary>
    public class AuditIdeaPlugIn : AbstractDynamicFormPlugIn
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
        /// Keys are upper-cased before the match, so button keys compare without regard to case;
        /// any other key falls through and does nothing.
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
            // Only the string "1" selects that flag; an unset group or any other value falls back
            // to "0".
            if (this.Model.GetValue("FRadioGroup") != null && this.Model.GetValue("FRadioGroup").ToString() == "1")       //修改审核人
            {
                lstReturn.Add("1");         //标示为修改审核人
            }
            else
            {
                lstReturn.Add("0");         //标示为修改驳回节点(默认值)
            }
            // An empty idea field yields an empty string, so the list always has exactly two
            // items.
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
