/*
 * Task-approval web form builder plug-in whose only override passes each control-creation event
 * straight to the base builder, so every control is built exactly as the base class builds it.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.KDThread;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.VerificationHelper;
using Kingdee.BOS.Workflow.Engine;
using Kingdee.BOS.Workflow.Models;
using Kingdee.BOS.Workflow.ServiceHelper;
using System.ComponentModel;

namespace Kingdee.BOS.Workflow.PlugIns
{
    /// <summary>
    /// 任务审批构建插件
    /// </summary>
    [Description("任务审批构建插件")]
    public class AssignmentApprovalBuilderPlugIn : AbstractDynamicWebFormBuilderPlugIn
    {
        public override void CreateControl(CreateControlEventArgs e)
        {
            // Any change to e made in this override would follow the base builder's own handling.
            base.CreateControl(e);
        }
    }
}
