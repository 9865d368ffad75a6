/*
 * Rejects the selected documents by running a status conversion with two fixed parameters, "0" and
 * an empty string. Execute replaces the standard flow. It raises the before-operation event so
 * plug-ins can change or cancel the ids, checks permission, and asks for confirmation when a
 * confirm text is set. It then fills the parameters and runs the operation through the view
 * plug-in proxy. Both the batch and single execution methods read the paras field, so they rely on
 * RejectIdeaPrompt having filled it first.
 */
using System;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;

using System.Collections.Generic;

namespace Kingdee.BOS.Business.Bill.Operation
{
    public class Reject : AbstractStatusConvert
    {
        /// <summary>
        /// Filled only in RejectIdeaPrompt and read by both execute overrides.
        /// </summary>
        List<object> paras;
        public override IFormOperation GetNewInstance(){
            return new Reject();
        }

        protected override IOperationResult ExecuteOperation()
        {
            return this.ExecuteStatusConvert(this.paras);
        }
        protected override IOperationResult ExecuteSingleOperation(object Id)
        {
            return this.ExecuteSingleStatusConvert(this.paras, Id);
        }
        public override bool Execute()
        {
            // Any exception from plug-ins, the permission check or the operation is caught below,
            // shown as a message, and turned into a false return.
            try
            {
                IOperationResult opResult = new OperationResult();
                //传入后续插件的参数
                var op = FormOperation.Parmeter;
                var proxy = this.View.GetService<DynamicFormViewPlugInProxy>();
                var e = new BeforeDoOperationEventArgs(this, this.SelectedIDs, opResult, Option);
                proxy.FireBeforeDoOperation(e);
                // Plug-ins may replace the ids in the event, so selectedIds is taken from the
                // event after it fires and before the cancel check.
                this.selectedIds = e.Ids;
                if (e.Cancel)
                {
                    return false;
                }
                if (this.DoAuthPermission(opResult))
                {
                    // A non-blank confirm text shows an OK/Cancel prompt. The rejection then runs
                    // only on OK, inside the callback, so Execute returns before the user answers.
                    if (this.FormOperation.ConfirmInfo != null && this.FormOperation.ConfirmInfo.ToString().Trim().Length > 0)
                    {
                        this.View.ShowMessage(this.FormOperation.ConfirmInfo.ToString(), MessageBoxOptions.OKCancel,
                                            new Action<MessageBoxResult>(result =>
                                            {
                                                if (result == MessageBoxResult.OK)
                                                {
                                                    RejectIdeaPrompt(opResult, proxy);
                                                }
                                            })
                                            , "", MessageBoxType.Advise
                                            );
                    }
                    else
                    {
                        RejectIdeaPrompt(opResult, proxy);
                    }
                }
                else
                {
                    this.ShowOperationResult(opResult);
                }
                return opResult != null && opResult.IsSuccess;
            }
            catch(Exception e)
            {
                this.View.ShowMessage(e.Message);
                return false;
            }
        }
        /// <summary>
        /// 驳回意见提示输入框
        /// </summary>
        /// <param name="opResult"></param>
        /// <param name="proxy"></param>
        private void RejectIdeaPrompt(IOperationResult opResult, DynamicFormViewPlugInProxy proxy)
        {
            var op = FormOperation.Parmeter;
            // A new list is built on each call, so a repeated prompt does not add to earlier
            // parameters.
            paras = new List<object>();
            paras.Add("0");
            paras.Add("");
            // The parameters must be in place before this call, since the execute overrides read
            // the field.
            opResult = Operation(proxy);
        }
    }
}
