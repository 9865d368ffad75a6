/*
 * This board panel shows process instances as link buttons for running, completed and exception
 * states. AfterBindData styles the refresh button and the six links. It then either calls
 * ShowBoard, returning early, or binds the instance data through the inherited BindProcInst. The
 * refresh button calls BindProcInst again.
 */
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Util;
using System;
using System.ComponentModel;

namespace Kingdee.BOS.Workflow.PlugIns.ProcManage
{
    /// <summary>
    /// 看板-流程实例
    /// </summary>
    [Description("工作流看板-流程实例"), HotUpdate]
    public class WFBoardProcInst : WFBoardBaseEdit
    {
        /// <summary>
        /// Keys of the three number links; their partner label links follow.
        /// </summary>
        private const string Cst_FWFRunningNumber = "FWFRunningNumber";

        private const string Cst_FWFCompletedNumber = "FWFCompletedNumber";

        private const string Cst_FWFExceptionNumber = "FWFExceptionNumber";

        private const string Cst_FWFRunning = "FWFRunning";

        private const string Cst_FWFCompleted = "FWFCompleted";

        private const string Cst_FWFException = "FWFException";

        /// <summary>
        /// 界面数据绑定
        /// </summary>
        /// <param name="e"></param>
        public override void AfterBindData(EventArgs e)
        {
            SetBtnStyle("FRefreshProcInst");

            // Styling runs before the IsShowBoard check, so the links are styled on both paths.
            setStyle();

            if (!IsShowBoard)
            {
                ShowBoard();
                // Returning here skips BindProcInst when the board is not yet shown.
                return;
            }

            BindProcInst();
        }

        /// <summary>
        /// 配置按钮样式
        /// </summary>
        private void setStyle()
        {
            // The three number links get colour "#aaa" and a third argument of 40.
            SetLinkBtnStyle(Cst_FWFRunningNumber, "#aaa", 40);
            SetLinkBtnStyle(Cst_FWFCompletedNumber, "#aaa", 40);
            SetLinkBtnStyle(Cst_FWFExceptionNumber, "#aaa", 40);

            // The three label links share that colour but get 0 as the third argument.
            SetLinkBtnStyle(Cst_FWFRunning, "#aaa", 0);
            SetLinkBtnStyle(Cst_FWFCompleted, "#aaa", 0);
            SetLinkBtnStyle(Cst_FWFException, "#aaa", 0);
        }

        /// <summary>
        /// 按钮点击事件
        /// </summary>
        /// <param name="e"></param>
        public override void ButtonClick(ButtonClickEventArgs e)
        {
            // Base handling runs first; only FRefreshProcInst, matched case-insensitively,
            // triggers a rebind.
            base.ButtonClick(e);
            if (StringUtils.EqualsIgnoreCase(e.Key, "FRefreshProcInst"))
            {
                BindProcInst();
            }
        }
    }
}
