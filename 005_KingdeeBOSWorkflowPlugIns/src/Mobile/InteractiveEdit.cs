/*
 * Mobile workflow dialog that shows a bill name and a message passed in by its caller. ShowMsg
 * chooses whether OK/Cancel buttons or a single Close button appear. Whatever button is pressed,
 * its key is sent back to the parent form in upper case and the dialog closes, so the caller
 * decides what each answer means.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Mobile.PlugIn;
using System;
using System.ComponentModel;

namespace Kingdee.BOS.Workflow.PlugIns.Mobile
{
    /// <summary>
    /// 移动端工作流-转发界面插件
    /// </summary>
    [Description("工作流转发界面插件")]
    public class InteractiveEdit : AbstractMobilePlugin
    {
        /// <summary>
        /// "0", the default, shows the OK/Cancel layout; any other value shows the Close layout.
        /// </summary>
        string _showMsg = "0";
        string _billName = "";
        string _message = "";

        /// <summary>
        ///  插件初始化时，读取自定义参数
        /// </summary>
        /// <param name="e"></param>
        public override void OnInitialize(InitializeEventArgs e)
        {
            if (e.Paramter.GetCustomParameter("ShowMsg") != null)
            {
                _showMsg = e.Paramter.GetCustomParameter("ShowMsg").ToString();
            }
            if (e.Paramter.GetCustomParameter("BillName") != null)
            {
                _billName = e.Paramter.GetCustomParameter("BillName").ToString();
            }
            if (e.Paramter.GetCustomParameter("BillName") != null)
            {
                _billName = e.Paramter.GetCustomParameter("BillName").ToString();
            }
            if (e.Paramter.GetCustomParameter("Message") != null)
            {
                _message = e.Paramter.GetCustomParameter("Message").ToString();
            }
        }
        /// <summary>
        /// 创建新数据后
        /// </summary>
        /// <param name="e"></param>
        public override void AfterCreateNewData(System.EventArgs e)
        {
            // Fills the dialog from the values read in OnInitialize, so it must run after
            // initialization.
            this.Model.SetValue("FBillName", _billName);
            this.Model.SetValue("FMessage", _message);
        }
        /// <summary>
        /// 数据绑定后
        /// </summary>
        /// <param name="e"></param>
        public override void AfterBindData(System.EventArgs e)
        {
            // In either branch exactly one of the two layouts is visible.
            if (_showMsg == "0")
            {
                View.GetControl("FOkCancelLayout").SetCustomPropertyValue("visible", true);
                View.GetControl("FCloseLayout").SetCustomPropertyValue("visible", false);
            }
            else
            {
                View.GetControl("FOkCancelLayout").SetCustomPropertyValue("visible", false);
                View.GetControl("FCloseLayout").SetCustomPropertyValue("visible", true);
            }
        }
        /// <summary>
        /// 按钮点击后
        /// </summary>
        /// <param name="e"></param>
        public override void AfterButtonClick(AfterButtonClickEventArgs e)
        {
            // The uppercased button key is the only result returned, so the parent must compare
            // against upper-case keys; a key of fOk comes back as FOK.
            FormResult returnResult = new FormResult(e.Key.ToUpper());
            // The result is handed to the parent first, then the dialog is closed.
            View.ReturnToParentWindow(returnResult);
            View.Close();
        }
    }
}
