/*
 * Gives a bill list the same workflow-chart menu setup that the edit plug-in applies to a single
 * bill view.
 */
using Kingdee.BOS.Contracts;
using static Kingdee.BOS.Context;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.ServiceHelper;
using System;

namespace Kingdee.BOS.Workflow.PlugIns.WorkflowControl
{
    public class WorkflowControlList : AbstractListPlugIn
    {
        /// <summary>
        /// Runs after each list bind, so the menu is set again whenever the list is rebound.
        /// </summary>
        public override void AfterBindData(EventArgs e)
        {
            CommonHelper.SetWorkflowchartMenu(this.ListView);
        }
    }
}
