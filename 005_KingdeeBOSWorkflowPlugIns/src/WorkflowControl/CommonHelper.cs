/*
 * Makes the tbWorkflowchart item visible exactly when the view's form has a workflow template; a
 * template also shows tbSplitRelaQuery, which this code never hides.
 */
using Kingdee.BOS.Workflow.ServiceHelper;
using Kingdee.BOS.Core.DynamicForm;

namespace Kingdee.BOS.Workflow.PlugIns.WorkflowControl {
    internal class CommonHelper {
        internal static void SetWorkflowchartMenu(IDynamicFormView view) {
            bool hasWFTemplate = WorkflowChartServiceHelper.HasTemplate(view.Context, view.BillBusinessInfo.GetForm().Id);
            if (hasWFTemplate) {
                view.GetMainBarItem("tbSplitRelaQuery").Visible = true;
            }
            view.GetMainBarItem("tbWorkflowchart").Visible = hasWFTemplate;
        }
    }
}
