/*
 * Mobile form where the user enters an opinion. Submit returns the FDisposition value to the
 * parent window and closes; cancel closes with nothing returned.
 */
using System;
using System.ComponentModel;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Mobile.PlugIn;

namespace Kingdee.BOS.Workflow.PlugIns.Mobile
{
    /// <summary>
    /// 移动端发起意见插件
    /// </summary>
    [Description("移动端发起意见插件")]
    public class ProcSubmitOpinionEdit : AbstractMobilePlugin
    {
        private const string KEY_Disposition = "FDisposition";

        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
        }

        /// <summary>
        /// 按钮点击事件
        /// </summary>
        public override void ButtonClick(ButtonClickEventArgs e)
        {
            // The key is upper-cased so matching ignores case. Base handling runs only for keys
            // not matched here.
            switch (e.Key.ToUpper())
            {
                case "FSUBMIT":
                    {
                        // 提交并关闭界面
                        SetReturnData();
                        break;
                    }
                case "FCANCEL":
                    {
                        // 关闭界面
                        this.View.Close();
                        break;
                    }
                default:
                    {
                        base.ButtonClick(e);
                        break;
                    }
            }
        }

        /// <summary>
        /// 返回意见数据
        /// </summary>
        private void SetReturnData()
        {
            // A null value becomes an empty string, so the parent always receives a string.
            string opinion = Convert.ToString(View.Model.GetValue(KEY_Disposition));
            // Return data is set before Close.
            this.View.ReturnToParentWindow(opinion);
            this.View.Close();
        }
    }
}
