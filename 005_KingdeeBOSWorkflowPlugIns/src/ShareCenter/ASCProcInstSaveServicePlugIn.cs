/*
 * After the save transaction, each saved entity's ProcInstId and integer State are passed to the
 * workflow service's UpdateMultiApprovalASCProcInstState, so the matching process instance state
 * follows the saved record. Entities where either field is null are skipped.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Workflow.Contracts;
using Kingdee.BOS.Workflow.Models.EnumStatus.ShareCenter;

namespace Kingdee.BOS.Workflow.PlugIns.ShareCenter
{
    /// <summary>
    /// 抄送中心流程会签子单保存操作插件
    /// </summary>
    public class ASCProcInstSaveServicePlugIn : AbstractOperationServicePlugIn
    {
        /// <summary>
        /// 保存操作
        /// </summary>
        /// <param name="e"></param>
        public override void AfterExecuteOperationTransaction(AfterExecuteOperationTransaction e)
        {
            foreach (var dataEntity in e.DataEntitys)
            {
                UpdateMultiApprovalASCProcInstState(dataEntity);
            }
        }

        private void UpdateMultiApprovalASCProcInstState(DynamicObject dataEntity)
        {
            if (null == dataEntity["ProcInstId"] || null == dataEntity["State"])
            {
                return;
            }

            var ascProcInstId = dataEntity["ProcInstId"].ToString();
            // int.Parse throws if the State text is not numeric; the number is cast straight to
            // ASCProcInstState.
            var ascStatus = int.Parse(dataEntity["State"].ToString());

            // The workflow service is resolved again for each entity, from the plug-in's Context.
            var serviceProvider = ServiceFactory.GetService<IBOSWorkflowService>(Context);
            serviceProvider.UpdateMultiApprovalASCProcInstState(Context, ascProcInstId, (ASCProcInstState)ascStatus);
        }
    }
}
