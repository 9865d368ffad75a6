/*
 * Workflow task approval plugin that runs inside a bill's form and treats the parent form view as
 * the bill it works on. After a confirmation interaction, it acts only when the interaction
 * options carry the enabling flag. It then relays the AfterConfirmOperation event to the parent
 * view's plugins and sends the parent view's actions.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Interaction;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Workflow.Models.Template.Config;
using System;
using System.ComponentModel;

namespace Kingdee.BOS.Workflow.PlugIns
{
    [Description("单据工作流任务处理插件")]
    public class BillAssignmetApproval : AssignmentApproval
    {
        protected override void ShowApprovalBill()
        {

        }

        protected override IDynamicFormView GetBillView()
        {
            // The base approval logic therefore acts on the bill that hosts this form.
            return this.View.ParentFormView;
        }

        protected override void SetBillBarMenu(ElementControlCollection ElementControl, string billFormId, string preKey = "tbWFSubmit")
        {

        }

        public override void AfterConfirmOperation(AfterConfirmOperationEventArgs e)
        {
            if (e == null || this.View.ParentFormView == null || e.InteractionResult == null || e.InteractionResult.InteractionContext == null || e.InteractionResult.InteractionContext.Option == null)
            {
                return;
            }
            // The flag must be the boxed value true; anything else, including the default false,
            // stops here.
            var value = e.InteractionResult.InteractionContext.Option.GetVariableValue<object>("_WfEnableAfterConfirmOperation_", false);
            if (!value.Equals(true))
            {
                return;
            }
            DynamicFormViewPlugInProxy proxy = this.View.ParentFormView.GetService<DynamicFormViewPlugInProxy>();
            if (proxy == null)
            {
                return;
            }
            // Missing data entities fall back to a one-item array holding the policy's key value,
            // and a missing operation falls back to the parent form's Audit operation.
            AfterConfirmOperationEventArgs args = new AfterConfirmOperationEventArgs(e.DataEntities ?? new object[] { this._policy.KeyValue }, e.FormResult, e.InteractionResult, e.formOperation ?? this.View.ParentFormView.BusinessInfo?.GetForm()?.GetOperation("Audit"));
            proxy.FireAfterConfirmOperation(args);
            // Runs after the parent's plugins have handled the event, so the parent view's
            // resulting actions are sent as well.
            this.View.SendDynamicFormAction(this.View.ParentFormView);
        }
    }
}
