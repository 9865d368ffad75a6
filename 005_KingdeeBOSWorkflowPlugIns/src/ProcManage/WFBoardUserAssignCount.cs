/*
 * This board panel charts each user's pending task count and uses helpers inherited from
 * WFBoardBaseEdit. After binding, it styles its refresh button. It then either calls ShowBoard,
 * when IsShowBoard is false, or binds the chart. Clicking FRefreshUserAssignCount binds the chart
 * again.
 */
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using System;
using System.ComponentModel;

namespace Kingdee.BOS.Workflow.PlugIns.ProcManage
{
    /// <summary>
    /// 看板耗时分析-用户待办任务数
    /// </summary>
    [Description("工作流看板-用户待办任务数"), HotUpdate]
    public class WFBoardUserAssignCount : WFBoardBaseEdit
    {
        /// <summary>
        /// 界面数据绑定
        /// </summary>
        /// <param name="e"></param>
        public override void AfterBindData(EventArgs e)
        {
            SetBtnStyle("FRefreshUserAssignCount");

            if (!IsShowBoard)
            {
                ShowBoard();
            }
            else
            {
                BindUserAssignCountChart();
            }

        }


        /// <summary>
        /// 批量刷新
        /// </summary>
        /// <param name="e"></param>
        public override void ButtonClick(ButtonClickEventArgs e)
        {
            // Base click handling runs before the local key check.
            base.ButtonClick(e);
            // The key is matched case-insensitively.
            if (StringUtils.EqualsIgnoreCase(e.Key, "FRefreshUserAssignCount"))
            {
                BindUserAssignCountChart();
            }
        }
    }
}
