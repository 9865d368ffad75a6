/*
 * A small selector form for choosing a target mailbox. When FSUBMIT is clicked, the value in
 * FMessageBox is returned to the parent window and the form closes. If no box is chosen, nothing
 * is returned and the form stays open. Every other button falls through to the base handling.
 */
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
namespace Kingdee.BOS.Workflow.PlugIns
{
    /// <summary>
    /// 信箱移动插件。
    /// </summary>
    public class MessageMoveTo : AbstractDynamicFormPlugIn
    {
        #region override函数
        /// <summary>
        /// 按钮点击事件。
        /// </summary>
        /// <param name="e">按钮的ButtonClickEventArgs实例。</param>
        public override void ButtonClick(ButtonClickEventArgs e)
        {
            switch (e.Key.ToUpper())
            {
                case "FSUBMIT":
                    // Only FSUBMIT is handled here; the key is upper-cased, so matching ignores
                    // case.
                    SubmitSelector();
                    break;
                default:
                    base.ButtonClick(e);
                    break;
            }
        }
        #endregion

        #region 用户内部函数
        /// <summary>
        /// 提交信箱选择。
        /// </summary>
        private void SubmitSelector()
        {
            object obj = this.Model.GetValue("FMessageBox");
            // With no box selected, the form stays open and nothing is returned.
            if (obj != null)
            {
                View.ReturnToParentWindow(obj);   //得到窗体数据，返回上一级画面数据
                View.Close();
            }
        }
        #endregion
    }
}
