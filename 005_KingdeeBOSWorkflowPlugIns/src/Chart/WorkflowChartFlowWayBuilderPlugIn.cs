/*
 * Adjusts how the flow-way form's web controls are built, rendering the attachment-count column as
 * a link button; WorkflowChartFlowWay handles clicks on that column to open attachment lists.
 */
using sysWeb = System.Web.UI.WebControls;
using System.Web;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.DynamicForm;

namespace Kingdee.BOS.Workflow.PlugIns.Chart
{
    /// <summary>
    /// 工作流图表-流转方式  插件
    /// </summary>
    public class WorkflowChartFlowWayBuilderPlugIn : AbstractDynamicWebFormBuilderPlugIn
    {
        public override void CreateControl(CreateControlEventArgs e)
        {
            base.CreateControl(e);

            // The key comparison ignores case, so FAttachCount also matches.
            if (StringUtils.EqualsIgnoreCase(e.ControlAppearance.Key, "FATTACHCOUNT"))
            {
                e.Control["xColDspCtrlType"] = "kdlinkbutton";
                e.ControlAppearance.TextAlign = 3;
            }
        }
    }
}
