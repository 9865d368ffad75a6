/*
 * Shows a message passed in as Msg, with a second button labelled re-check or cancel according to
 * the ReCheck parameter, and returns a code to the parent: 1 for FACK, 2 for FRECHECK in re-check
 * mode, and 0 for FRECHECK otherwise.
 */
using System;
using System.ComponentModel;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Resource;

namespace IxbeNo.FIN.HS.Business.PlugIn.Workbench
{
    /// <summary>
    /// 成本工作台消息提示表单插件
    /// </summary>
    [Description("成本工作台消息设置")]
    public class WorkbenchMessage : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// 是否重检
        /// </summary>
        public bool ReCheckType { get; set; }
        public override void AfterCreateNewData(EventArgs e)
        {
            base.AfterCreateNewData(e);

            // Without open parameters or a parent view, the controls keep their defaults and
            // ReCheckType stays false.
            if (View.OpenParameter == null || View.ParentFormView == null)
            {
                return;
            }

            string msg = Convert.ToString(View.OpenParameter.GetCustomParameter("Msg"));
            ReCheckType = Convert.ToBoolean(View.OpenParameter.GetCustomParameter("ReCheck"));
            if (ReCheckType)
            {
                View.GetControl("FReCheck").Text = ResManager.LoadKDString("重检", "0034861000023072", SubSystemType.FIN);
            }
            else
            {
                View.GetControl("FReCheck").Text = ResManager.LoadKDString("取消", "0034861000023073", SubSystemType.FIN);
            }

            View.GetControl("FMessage").Text = msg;
        }

        public override void ButtonClick(ButtonClickEventArgs e)
        {
            base.ButtonClick(e);
            // Buttons other than FACK and FRECHECK return nothing and leave the form open.
            int result = 0;
            if (e.Key == "FACK")
            {
                result = 1;
                View.ReturnToParentWindow(result);
                View.Close();
            }
            else if (e.Key == "FRECHECK")
            {
                if (ReCheckType)
                    result = 2;
                View.ReturnToParentWindow(result);
                View.Close();
            }
        }
    }
}
