/*
 * This board panel holds three quick-open links for design, configuration and management.
 * AfterBindData styles the refresh button and the three links, and calls ShowBoard when
 * IsShowBoard is false. Unlike the other boards, it binds no data.
 */
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Util;
using System;
using System.ComponentModel;

namespace Kingdee.BOS.Workflow.PlugIns.ProcManage
{
    [Description("工作流看板-快速发起"), HotUpdate]
    public class WFBoardQuickOpen : WFBoardBaseEdit
    {
        /// <summary>
        /// Keys of the three link buttons styled in setStyle.
        /// </summary>
        private const string Cst_FOpenWFDesign = "FOpenWFDesign";
        private const string Cst_FOpenWFConfig = "FOpenWFConfig";
        private const string Cst_FOpenWFManage = "FOpenWFManage";

        /// <summary>
        /// 界面数据绑定
        /// </summary>
        /// <param name="e"></param>
        public override void AfterBindData(EventArgs e)
        {
            SetBtnStyle("FRefreshQuickOpen");

            setStyle();

            // When the board is already shown nothing more happens, because there is no data to
            // bind.
            if (!IsShowBoard)
            {
                ShowBoard();
            }
        }

        /// <summary>
        /// 配置按钮样式
        /// </summary>
        private void setStyle()
        {
            // All three links get the same image path, a null third argument and true.
            SetLinkBtnStyle(Cst_FOpenWFDesign, "images/apm_showlog.png", null, true);
            SetLinkBtnStyle(Cst_FOpenWFConfig, "images/apm_showlog.png", null, true);
            SetLinkBtnStyle(Cst_FOpenWFManage, "images/apm_showlog.png", null, true);
        }

        /// <summary>
        /// 按钮点击事件
        /// </summary>
        /// <param name="e"></param>
        public override void ButtonClick(ButtonClickEventArgs e)
        {
            // Clicks are passed only to the base class; FRefreshQuickOpen has no local handling.
            base.ButtonClick(e);
        }
    }
}
