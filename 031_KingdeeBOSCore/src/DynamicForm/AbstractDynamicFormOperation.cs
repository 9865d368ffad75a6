/*
 * Runs a form operation started from a bill, list or report view. Execute checks function
 * permissions and lets view plug-ins cancel the operation or narrow the selected IDs. It may then
 * ask the user to confirm with a message built from field values before calling Operation.
 * Operation starts concurrency-control reservations, runs the subclass's ExecuteOperation, and
 * hands the outcome to AfterExcuteOperation, which fires plug-in events, shows results, reports
 * success or failure to the workflow callback and writes operation logs. When a result carries an
 * interaction context, DoInteraction shows a message box or an interaction form, and RedoOperation
 * re-runs Execute with warnings ignored and the user's answer recorded in Option. State passes
 * between these steps through fields (results, PassIds, StartedNetworkCtrlResults, the
 * multi-thread callback and result), Option variables and keys in the view Session.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.Apm;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Bill.PlugIn.Args;
using Kingdee.BOS.Core.BusinessFlow;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Interaction;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Core.Log;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Metadata.StatusElement;
using Kingdee.BOS.Core.NetworkCtrl;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Core.Report.CrossReport;
using Kingdee.BOS.Core.Report.PlugIn.Args;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Core.ThreadVarialbe;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Core.WNReport;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Newtonsoft.Json;
namespace Kingdee.BOS.Core.DynamicForm
{
    /// <summary>
    /// Subclasses supply the real work through ExecuteOperation and ExecuteSingleOperation, and may
    /// add concurrency control by overriding StartNetworkCtrl and CommitNetworkCtrl. Everything
    /// else here is shared flow around those hooks.
    /// </summary>
    public abstract class AbstractDynamicFormOperation : AbstractFormOperation, IInteractiveOperation
    {
        /// <summary>
        /// Set by AfterOperation to whether the last result it received was non-null and
        /// successful. It starts as true.
        /// </summary>
        private bool _operResultFlag = true;

        protected AbstractDynamicFormOperation()
        {
        }

        /// <summary>
        /// Routes an operation result to user interaction. With no result, no context, or an empty
        /// interaction-flag set in the context's Option, it falls through to DoValidateInteraction,
        /// which asks for confirmation of several warnings at once. Otherwise an interaction form
        /// or a simple message is shown, and the method returns before running the action.
        /// </summary>
        public void DoInteraction(IInteractionResult result, Action<IInteractionResult> action = null)
        {
            if (result == null || ((result.InteractionContext == null) || ((result.InteractionContext != null) && (result.InteractionContext.Option.GetInteractionFlag().Count <= 0))))
            {
                this.DoValidateInteraction(result, action);
            }
            else
            {
                // These hold the result's original display and success state so they can be put
                // back if no dialog is opened.
                bool isShowMessage = false;
                bool isSuccess = false;
                if (result is IOperationResult)
                {
                    // IsShowMessage and IsSuccess are cleared so the result is neither displayed
                    // nor counted as a success while a dialog is pending. They are restored
                    // further down only when neither kind of dialog is needed.
                    isShowMessage = (result as IOperationResult).IsShowMessage;
                    isSuccess = (result as IOperationResult).IsSuccess;
                    (result as IOperationResult).IsShowMessage = false;
                    (result as IOperationResult).IsSuccess = false;
                }
                // The variable name includes the view's PageId. After the warning confirmation in
                // ShowOperationResult calls ExecuteSingleOperation, it reads the same key to
                // decide whether DoInteraction still has to be called for the new result.
                string isInteractionKey = $"IsInteraction_{this.View.PageId}"; //是否占位界面
                if (result.InteractionContext != null)
                {
                    if (!string.IsNullOrWhiteSpace(result.InteractionContext.InteractionFormId))
                    {
                        // A complex interaction takes priority: when a context has both an
                        // InteractionFormId and a SimpleMessage, only the form is shown. A null
                        // action is passed, so the continuation is left to the callbacks inside
                        // that method.
                        this.DoComplextInteraction(result, null);
                        this.Option.SetVariableValue(isInteractionKey, true);
                        // 如果是复杂交互, 可以直接返回. 在complex回调里继续判断结果
                        // 当用户点击确认按钮时, 会将用户的选择参数存在Option里并再次发起操作请求, 根据添加的参数生成错误结果
                        // 当用户点击取消时, 不再发起任何请求
                        return;
                    }
                    
                    // A simple message is used only when no interaction form id is set. Setting
                    // the page flag to true tells later code that an interaction is already on
                    // screen.
                    if (!string.IsNullOrWhiteSpace(result.InteractionContext.SimpleMessage))
                    {
                        this.DoSimpleInteraction(result, null);
                        this.Option.SetVariableValue(isInteractionKey, true);
                        return;
                    }
                }
                // Reached when the context needs no dialog. The page flag is reset, the saved
                // result state is restored, the caller's action runs with the result, and the
                // interaction flags are cleared so the next run of the operation starts without
                // stale answers.
                this.Option.SetVariableValue(isInteractionKey, false);
                if (result is IOperationResult)
                {
                    (result as IOperationResult).IsShowMessage = isShowMessage;
                    (result as IOperationResult).IsSuccess = isSuccess;
                }
                action?.Invoke(result);
                this.Option.ClearInteractionFlag();
            }
        }

        /// <summary>
        /// Gathers the warning-level validation errors whose confirmation has not been disabled. If
        /// there are fatal errors or at most one such warning, the action runs at once. With two or
        /// more, a displayer listing them with Yes and No buttons is shown. A result that is not an
        /// IOperationResult goes straight to the action.
        /// </summary>
        protected virtual void DoValidateInteraction(IInteractionResult result, Action<IInteractionResult> action = null)
        {
            if (!(result is IOperationResult opResult))
            {
                action?.Invoke(result);
            }
            else
            {
                var formTitle = ResManager.LoadKDString("提示信息", "002024030025303", SubSystemType.BOS);//提示信息
                var displayerModel = K3DisplayerModel.Create(this.View.Context, formTitle);
                // The second appearance of the displayer layout is widened to 500 for the current
                // user's locale.
                displayerModel.LayoutInfo.Appearances[1].Width[this.View.Context.UserLocale.LCID] = "500";
                // Fatal errors skip confirmation entirely, because re-running with warnings
                // ignored would not get past them.
                if (opResult.GetFatalErrorResults().Count > 0)
                {
                    action?.Invoke(result);
                    return;
                }
                // seq counts confirmable warnings. For example, three warnings where one has
                // IsDisableWarnMessageConfirm set give seq = 2, so the displayer lists two
                // messages and is shown. With one warning, seq = 1 and the normal result display
                // handles it.
                int seq = 0;
                foreach (var item in opResult.ValidationErrors)
                {
                    if (item.Level == ErrorLevel.Warning && !item.IsDisableWarnMessageConfirm)
                    {
                        seq++;
                        displayerModel.AddMessage(item.Message);
                    }
                }

                if (seq <= 1)
                {
                    action?.Invoke(result);
                    return;
                }

                // Display and success are switched off while the user decides, so the pending
                // result is not reported as done.
                opResult.IsShowMessage = false;
                opResult.IsSuccess = false;
                var displayTitle = ResManager.LoadKDString("有多条信息需要您确认，是否继续？", "002024030025304", SubSystemType.BOS);//有多条信息需要您确认，是否继续？
                var okButtonTitle = ResManager.LoadKDString("是", "002022030011815", SubSystemType.BOS);
                var cancelButtonTitle = ResManager.LoadKDString("否", "002022030011812", SubSystemType.BOS);
                displayerModel.Option.SetVariableValue("_FormTitle_", displayTitle);
                displayerModel.OKButton.Visible = true;
                displayerModel.OKButton.Caption = new LocaleValue(okButtonTitle);
                displayerModel.CancelButton.Visible = true;
                displayerModel.CancelButton.Caption = new LocaleValue(cancelButtonTitle);

                // On OK the operation is redone with warnings ignored. On any other answer the
                // action runs, and on a list view, if ValidationErrors holds more entries than the
                // warnings counted in seq (errors, or warnings with confirmation disabled), those
                // remaining entries are shown through ShowOperationResult.
                this.View.ShowK3Displayer(displayerModel, o =>
                {
                    if (o != null && o.ReturnData is K3DisplayerModel && (o.ReturnData as K3DisplayerModel).IsOK)
                    {
                        // 如果确认，重新校验
                        this.RedoOperation(o, result);
                    }
                    else
                    {
                        action?.Invoke(result);
                        if (this.View is IListView && opResult.ValidationErrors != null
                                                   && opResult.ValidationErrors.Count > seq)
                        {
                            this.ShowOperationResult(opResult);
                        }
                    }
                }, "BOS_K3Displayer");
            }
        }

        /// <summary>
        /// Shows the context's SimpleMessage in a Yes/No box. The callback first fires the plug-in
        /// AfterConfirmOperation event, which may replace PassIds. It re-runs the operation only on
        /// Yes, and then passes the action either the newer result or the original one.
        /// </summary>
        protected virtual void DoSimpleInteraction(IInteractionResult result, Action<IInteractionResult> action = null)
        {
            if (result == null)
            {
                return;
            }

            this.View.ShowMessage(
                result.InteractionContext.SimpleMessage
                , MessageBoxOptions.YesNo
                , o =>
                {
                    // IsOK is true only for Yes. The raw box result is kept alongside it for
                    // plug-ins.
                    var interactionResult = new InteractionFormResult(o == MessageBoxResult.Yes, o);
                    this.OnAfterConfirmOperation(interactionResult, result);
                    // 如果确认，重新校验
                    IInteractionResult newResult = null;
                    if (o == MessageBoxResult.Yes)
                    {
                        this.RedoOperation(new FormResult(o), result);
                    }
                    if (action != null)
                    {
                        // A result stored in Option under "_DynamicFormOperationResult_" is
                        // preferred. The original result is used when that variable is absent.
                        this.Option.TryGetVariableValue("_DynamicFormOperationResult_", out newResult);
                        action(newResult ?? result);
                    }
                }
                , result.FormTitle, MessageBoxType.Notice);
        }

        /// <summary>
        /// Shows the context's interaction form. The result is placed in the view Session under
        /// "_OperationResultKey_" while the form is open. The form id "BOS_K3Displayer", compared
        /// case-insensitively, is shown through ShowK3Displayer with the context's model; any other
        /// id is opened through ShowForm, with the callback going to InteractionCallBack.
        /// </summary>
        protected virtual void DoComplextInteraction(IInteractionResult result, Action<IInteractionResult> action = null)
        {
            if (result == null)
            {
                return;
            }

            this.View.Session["_OperationResultKey_"] = result;
            if (result.InteractionContext != null
                && string.Equals(result.InteractionContext.InteractionFormId, "BOS_K3Displayer", StringComparison.OrdinalIgnoreCase))
            {
                this.View.ShowK3Displayer(result.InteractionContext.K3DisplayerModel,
                    o =>
                    {
                        this.OnAfterConfirmOperation(o, result);
                        // The session entry is set to null and then removed once the dialog
                        // closes, so the stored result does not outlive the interaction.
                        this.View.Session["_OperationResultKey_"] = null;
                        this.View.Session.Remove("_OperationResultKey_");
                        if (o != null && o.ReturnData is K3DisplayerModel &&
                            (o.ReturnData as K3DisplayerModel).IsOK)
                        {
                            this.RedoOperation(o, result);
                        }
                        if (action != null)
                        {
                            IInteractionResult newResult = null;
                            this.Option.TryGetVariableValue("_DynamicFormOperationResult_", out newResult);
                            action(newResult ?? result);
                        }
                    }, "BOS_K3Displayer");
            }
            else
            {
                // With no show parameter supplied, a modal form is used by default.
                if (result.InteractionContext.FormShowParameter == null)
                {
                    result.InteractionContext.FormShowParameter = new DynamicFormShowParameter();
                    result.InteractionContext.FormShowParameter.OpenStyle.ShowType = ShowType.Modal;
                }

                // FormId and ParentPageId are always overwritten, even on a caller-supplied
                // parameter, so the form opened is the one named by InteractionFormId and is
                // parented to this view.
                result.InteractionContext.FormShowParameter.FormId = result.InteractionContext.InteractionFormId;
                result.InteractionContext.FormShowParameter.ParentPageId = this.View.PageId;
                this.View.ShowForm(result.InteractionContext.FormShowParameter, o =>
                {
                    this.InteractionCallBack(o, result, action);
                });
            }
        }

        /// <summary>
        /// Handles the close of an interaction form. Only an InteractionFormResult with IsOK counts
        /// as confirmation; a plain FormResult or null is handled like a cancel. On confirmation
        /// the operation is redone, and then either the action gets the newest result or, when
        /// there is no action, the view is refreshed if any row succeeded.
        /// </summary>
        public void InteractionCallBack(FormResult o, IInteractionResult result, Action<IInteractionResult> action = null)
        {
            this.OnAfterConfirmOperation(o, result);
            this.View.Session["_OperationResultKey_"] = null;
            this.View.Session.Remove("_OperationResultKey_");
            // 获取operation的result
            if (o != null && o is InteractionFormResult && (o as InteractionFormResult).IsOK)
            {
                // 如果确认重跑流程
                RedoOperation(o, result);

                if (action != null)
                {
                    // 优先使用操作结果
                    IInteractionResult newResult = null;
                    this.Option.TryGetVariableValue("_DynamicFormOperationResult_", out newResult);
                    action(newResult ?? result);
                }
                else
                {
                    // Without an action, a refresh is done only when at least one OperateResult
                    // row has SuccessStatus set. For example, rows {failed, succeeded} trigger a
                    // refresh; all-failed rows do not.
                    if (result is IOperationResult &&
                        (result as IOperationResult).OperateResult.Where(w => w.SuccessStatus).Count() > 0)
                    {
                        this.View.Refresh();
                    }
                }
            }
            else
            {
                // On cancel, a result with at least one successful row is still shown and the view
                // refreshed, so work that already completed is reported. A result that is not an
                // IOperationResult, or has no successful rows, shows nothing.
                bool successStatus = result is IOperationResult
                        ? (result as IOperationResult).OperateResult.Where(w => w.SuccessStatus).Count() > 0
                        : false;
                if (result is IOperationResult)
                {
                    if (successStatus)
                    {
                        IInteractionResult newResult = null;
                        this.Option.TryGetVariableValue("_DynamicFormOperationResult_", out newResult);
                        this.ShowOperationResult((newResult as IOperationResult) ?? (result as IOperationResult));
                        this.View.Refresh();
                    }
                }

            }
        }

        /// <summary>
        /// 重做操作
        /// </summary>
        /// <param name="formResult">确定或取消的结果</param>
        /// <param name="result">本次操作的结果</param>
        public void RedoOperation(FormResult formResult, IInteractionResult result)
        {
            // 将上次交互信息缓存到最新的op里. op是基于op制作的, op.options会将旧op缓存, 没必要重复缓存
            if (result.InteractionContext != null)
            {
                // Carries the earlier run's interaction flags into this Option, so the new run
                // sees the questions that have already been answered.
                this.Option.SetInteractionFlag(result.InteractionContext.Option.GetInteractionFlag());
            }

            // Ignoring warnings and suppressing confirmation send the re-run straight through the
            // direct Operation branch in Execute, so neither the warning dialog nor the
            // before-operation message reappears.
            OperateOptionUtils.SetIgnoreWarning(this.Option, true);
            OperateOptionUtils.SetNotShowConfirmInfo(this.Option, true);
            if (!string.IsNullOrWhiteSpace(result.Sponsor))
            {
                // The user's answer is attached to the flag of the party that raised the
                // interaction. Because of the `as` cast, a FormResult that is not an
                // InteractionFormResult is stored as null.
                var respondDataContext = this.Option.GetInteractionFlag(result.Sponsor);
                respondDataContext.FormResult = formResult as InteractionFormResult;
            }

            // Execute on the base type starts the whole flow again using the updated Option.
            this.Execute();
        }

        /// <summary>
        /// Lets view plug-ins react to the user's answer. If a plug-in sets DataEntities on the
        /// event args, PassIds is replaced by that array, which changes the IDs the re-run works
        /// on.
        /// </summary>
        protected void OnAfterConfirmOperation(FormResult formResult, IInteractionResult result)
        {
            var proxy = this.View.GetService<DynamicFormViewPlugInProxy>();
            var arg = new AfterConfirmOperationEventArgs(this.PassIds
                , formResult, result, this.FormOperation);
            proxy.FireAfterConfirmOperation(arg);
            if (arg.DataEntities != null)
            {
                this.PassIds = arg.DataEntities.ToArray();
            }
        }

        /// <summary>
        /// 已启动防并发占位记录
        /// </summary>
        protected List<NetworkCtrlResult> StartedNetworkCtrlResults { get; set; }
        /// <summary>
        /// 防并发处理-启动占位（基类不再自动抛出启动数据，需要自动时，请在子类继承时调用）
        /// </summary>
        /// <returns></returns>
        public virtual List<NetworkCtrlResult> StartNetworkCtrl()
        {
            // The base returns null, so Operation skips every concurrency check unless a subclass
            // overrides this.
            return null;
        }

        /// <summary>
        /// 防并发处理-提交占位结果（基类不再自动抛出提交数据，需要自动时，请在子类继承时调用）
        /// </summary>
        /// <param name="results"></param>
        /// <returns></returns>
        public virtual bool CommitNetworkCtrl(List<NetworkCtrlResult> results)
        {
            // The base commits nothing and reports success; Operation calls this on each exit
            // where a reservation may have been started.
            return true;
        }
        /// <summary>
        /// 将防并发启动锁定的失败结果，通过最终的操作结果返回
        /// </summary>
        /// <param name="collection"></param>
        /// <returns></returns>
        private OperateResultCollection ResetNetworkCtrlOperateResult(OperateResultCollection collection)
        {
            // Adds one failed row per reservation that did not start, using the reservation's
            // InterID as the primary key and its message as the text. The same collection instance
            // is modified and returned.
            if (this.StartedNetworkCtrlResults != null && collection != null)
            {
                foreach (NetworkCtrlResult item in this.StartedNetworkCtrlResults)
                {
                    if (!item.StartSuccess)
                    {
                        collection.Add(new OperateResult() { PKValue = item.InterID, SuccessStatus = false, Message = item.Message, Name = this.FormOperation.OperationName });
                    }
                }
            }
            return collection;
        }

        /// <summary>
        /// Without workflow parameters, permissions are always checked. With parameters, the check
        /// runs only when IsAuthPermission is set; otherwise the operation is allowed without a
        /// check.
        /// </summary>
        private bool HasRight(InvokeFormOperation4WfParam param, IOperationResult opResult)
        {
            if (param == null)
            {
                return this.DoAuthPermission(opResult);
            }
            if (!param.IsAuthPermission || this.DoAuthPermission(opResult))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Per-key permission results from the most recent FuncPermissionAuth(string[]) call.
        /// GetPermissionAuthResult, WriteLog and ShowOperationResult read them to report and log
        /// denied keys.
        /// </summary>
        protected List<PermissionAuthResult> results;
        protected IOperationResult errResult;
        /// <summary>
        /// Asks the model for a permission result per key, keeps the full list in results, and
        /// returns only the keys that passed.
        /// </summary>
        public string[] FuncPermissionAuth(string[] pks)
           {
            this.results = base.View.Model.FuncPermissionAuth(pks, this.FormOperation.PermissionItemId, this.FormOperation.OperationName, true);
            IEnumerable<string> query = from p in this.results
                                        where p.Passed
                                        select p.Id;
            return query.ToArray<string>();
        }

        /// <summary>
        /// Several permission results go to the batch tips form; otherwise the first result's
        /// message is shown in a notice box.
        /// </summary>
        public virtual void ShowExecuteOperationResult()
        {
            OperateResultCollection resultCollection = this.GetPermissionAuthResult();
            if (resultCollection.Count > 1)
            {
                base.View.ShowOperateResult(resultCollection, "BOS_BatchTips");
            }
            else
            {
                base.View.ShowMessage(resultCollection[0].Message, MessageBoxType.Notice);
            }
        }

        /// <summary>
        /// Builds result rows from results: every passed key first, with a success message naming
        /// the operation, then every denied key with its denial message. For example, [A pass, B
        /// deny, C pass] gives A, C, B. The collection is empty when no results are held.
        /// </summary>
        public virtual OperateResultCollection GetPermissionAuthResult()
        {
            OperateResultCollection resultCollection = new OperateResultCollection();
            if ((this.results != null) && (this.results.Count != 0))
            {
                List<PermissionAuthResult> list = (from p in this.results
                                                   where p.Passed
                                                   select p).ToList<PermissionAuthResult>();
                foreach (PermissionAuthResult r in list)
                {
                    resultCollection.Add(new OperateResult
                    {
                        PKValue = r.Id,
                        SuccessStatus = true,
                        Message = string.Format(ResManager.LoadKDString("{0}成功", "002024030011566", SubSystemType.BOS, new object[0]), this.FormOperation.OperationName),
                        Name = this.FormOperation.OperationName
                    });
                }
                List<PermissionAuthResult> deniedResults = (from p in this.results
                                                    where !p.Passed
                                                    select p).ToList<PermissionAuthResult>();
                foreach (PermissionAuthResult r2 in deniedResults)
                {
                    resultCollection.Add(new OperateResult
                    {
                        PKValue = r2.Id,
                        SuccessStatus = false,
                        Message = r2.Message,
                        Name = this.FormOperation.OperationName
                    });
                }
            }
            return resultCollection;
        }

        /// <summary>
        /// Checks function permission for the current view and sets PassIds. On a list view with a
        /// selection, only permitted rows remain in PassIds, and the method fails with the denial
        /// rows put into the result when none are permitted. Bills are checked by their primary
        /// key; report views are checked without a key; any other view passes.
        /// </summary>
        protected virtual bool DoAuthPermission(IOperationResult result)
        {
            // No permission item configured means no check at all: a list view passes every
            // selected ID and the method reports success.
            if (string.IsNullOrWhiteSpace(this.FormOperation.PermissionItemId))
            {
                if (this.View is IListView)
                {
                    this.PassIds = this.SelectedIDs;
                }
                return true;
            }
            if (this.View is IListView)
            {
                // BulkEdit on a list is allowed without per-row checks. Trim lets an Id with
                // surrounding spaces still match.
                if (this.FormOperation.Id.Trim() == "BulkEdit")
                {
                    return true;
                }
                if ((this.SelectedIDs != null) && (this.SelectedIDs.Length > 0))
                {
                    // Keys are compared as strings. For example, if rows 1, 2 and 3 are selected
                    // and only 2 is permitted, PassIds becomes {"2"} and the operation goes ahead
                    // for that row alone.
                    this.PassIds = this.FuncPermissionAuth((from p in this.SelectedIDs select p.ToString()).ToArray<string>());
                    if (this.PassIds.Length == 0)
                    {
                        result.OperateResult = this.GetPermissionAuthResult();
                        return false;
                    }
                    return true;
                }
                // A list operation with nothing selected is checked once without a primary key.
                return this.FuncPermissionAuth("", true, "", true);
            }
            if (this.View is IBillView)
            {
                // A bill whose primary key is null, such as one not yet saved, is checked with an
                // empty key.
                string pk = "";
                if (((IBillView)base.View).Model.GetPKValue() != null)
                {
                    pk = ((IBillView)base.View).Model.GetPKValue().ToString();
                }
                if (!this.FuncPermissionAuth(pk, true, "", true))
                {
                    result.OperateResult = this.GetPermissionAuthResult();
                    return false;
                }
            }
            else if (this.View is ISysReportView || this.View is IWNReportView || this.View is ISQLReportView || this.View is ICrossReportView)
            {
                return this.FuncPermissionAuth("", true, "", true);
            }
            return true;
        }

        /// <summary>
        /// Null when the view is not a bill view.
        /// </summary>
        public IBillView BillView
        {
            get
            {
                return base.View as IBillView;
            }
        }

        /// <summary>
        /// Null when the view is not a list view.
        /// </summary>
        public IListView ListView
        {
            get
            {
                return base.View as IListView;
            }
        }

        /// <summary>
        /// Top-level entry. It checks permission, lets plug-ins cancel or change the IDs,
        /// optionally asks for confirmation, then runs Operation. It returns whether the operation
        /// succeeded synchronously. In multi-thread mode it returns true and leaves the outcome to
        /// the completion path. Validation, database and other KD exceptions are shown and return
        /// false; license exceptions and any other exceptions propagate.
        /// </summary>
        public override bool Execute(InvokeFormOperation4WfParam param, CallBackWfAfterOperation callbackwf)
        {
            bool retval;
            try
            {
                // Operation details for APM are recorded only while no operation id has been set
                // yet.
                if ((ApmConfig.Config != null) && (ApmConfig.Config.OperateId <= 0L))
                {
                    ApmConfig.Config.OperateId = this.FormOperation.OperationId;
                    ApmConfig.Config.OperateName = this.FormOperation.OperationName;
                }
                retval = true;
                // The result is created before the permission check so that denial rows and
                // plug-in messages can be collected into it.
                IOperationResult opResult = this.CreateOperationResult();
                if (this.HasRight(param, opResult))
                {
                    DynamicFormViewPlugInProxy proxy = this.View.GetService<DynamicFormViewPlugInProxy>();
                    BeforeDoOperationEventArgs bdoArgs = new BeforeDoOperationEventArgs(this, this.SelectedIDs, opResult, this.Option);
                    proxy.FireBeforeDoOperation(bdoArgs);
                    // Plug-ins may replace the IDs. PassIds is then narrowed to keys present in
                    // both sets, compared as strings. For example, PassIds {1,2,3} and plug-in Ids
                    // {2,3,4} give {"2","3"}.
                    this.selectedIds = bdoArgs.Ids;
                    if ((this.PassIds != null) && (this.selectedIds != null))
                    {
                        this.PassIds = (from o in this.PassIds select o.ToString()).Intersect((from o in this.selectedIds select o.ToString())).ToArray<string>();
                    }
                    // A cancel from a plug-in shows any rows the plug-in added, reports failure to
                    // the workflow and stops.
                    if (bdoArgs.Cancel)
                    {
                        if ((opResult != null) && (opResult.OperateResult.Count > 0))
                        {
                            this.ShowOperationResult(opResult);
                        }
                        this.CallbackWf(callbackwf, false);
                        return false;
                    }
                    // The selected rows and the view's subsystem id are stored in Option.
                    // AutoOperationWriteLog reads the subsystem id back under the same key.
                    this.Option.SetBillOperationSelectedRows(this.SelectedRows);
                    this.Option.SetVariableValue("BOS_Operation_OpenParameter_SubSystemId", this.View.OpenParameter.SubSystemId);
                    // The operation runs directly when there is no before-operation message and no
                    // affected-range display, or when confirmation is suppressed, as RedoOperation
                    // does.
                    if (((string.IsNullOrWhiteSpace((string)bdoArgs.Operation.FormOperation.BeforeOpAlterInfo) && !bdoArgs.Operation.FormOperation.ShowAffectInfo)) ||  OperateOptionUtils.GetNotShowConfirmInfo(this.Option))
                    {
                        opResult = this.Operation(callbackwf, bdoArgs.Result);
                        retval = (opResult != null) && opResult.IsSuccess;
                    }
                    else
                    {
                        // Bill views fill the message template from the bill's fields, and list
                        // views fill it from the selected rows. Other views use the template text
                        // as it stands.
                        string alterInfo = (string)bdoArgs.Operation.FormOperation.BeforeOpAlterInfo;
                        if (this.View is IBillView)
                        {
                            alterInfo = this.GetMessage((string)bdoArgs.Operation.FormOperation.BeforeOpAlterInfo);
                        }
                        else if ((this.View is IListView) && (this.ListView.SelectedRowsInfo != null))
                        {
                            alterInfo = this.GetListMessage((string)bdoArgs.Operation.FormOperation.BeforeOpAlterInfo);
                            if (bdoArgs.Operation.FormOperation.ShowAffectInfo)//提示影响范围
                            {
                                alterInfo += ShowAffectInfo(bdoArgs);
                            }
                        }
                        // If warnings are ignored, or the built message is empty, no confirmation
                        // is asked.
                        if (OperateOptionUtils.GetIgnoreWarning(Option) || ObjectUtils.IsNullOrEmptyOrWhiteSpace(alterInfo))
                        {
                            opResult = this.Operation(callbackwf, bdoArgs.Result);
                            retval = (opResult != null) && opResult.IsSuccess;
                        }
                        else
                        {
                            // The confirmation is asynchronous. Permission is checked again when
                            // the user answers Yes, and the operation runs only if it passes;
                            // otherwise the denial is shown. A No answer does nothing.
                            this.View.ShowMessage(alterInfo, MessageBoxOptions.YesNo, delegate (MessageBoxResult result)
                            {
                                if (result == MessageBoxResult.Yes)
                                {                                  
                                    if (this.HasRight(param, opResult))
                                    {
                                        opResult = this.Operation(callbackwf, bdoArgs.Result);
                                        return;
                                    }                                   
                                    this.ShowOperationResult(opResult);
                                }
                            }, "", MessageBoxType.Notice);
                            // The operation has not run by the time this method returns, so false
                            // is reported. In single-thread mode this also sends a failure
                            // callback to the workflow below.
                            retval = false;
                        }
                    }
                }
                else
                {
                    retval = false;
                    // Denied with no selected IDs, the method returns without showing anything and
                    // without calling the workflow callback.
                    if (this.SelectedIDs==null)
                    {
                       return false;
                    }
                    this.ShowOperationResult(opResult);
                }
                // In multi-thread mode the workflow callback is made later through the stored
                // callback, so success is reported here regardless.
                if (!_bUseMultiThread)
                {
                    if (!retval)
                    {
                        this.CallbackWf(callbackwf, false);
                    }
                    return retval;
                }
                else
                {
                    return true;
                }
            }
            catch (KDNotBuyLicenseException)
            {               
                throw;
            }
            catch (KDExceptionLicense)
            {
                throw;
            }
            catch (KDExceptionValidate exceptionValidate)
            {
                this.View.ShowErrMessage(exceptionValidate.Message, exceptionValidate.ValidateString, MessageBoxType.Notice);
                return false;
            }
            catch (KDExceptionDatabase exceptionDatabase)
            {
                // A thread variable marking the database exception is set before the message is
                // shown and the error logged.
                KDExceptionThreadVariable kdexceptionThreadVariable = new KDExceptionThreadVariable(true);
                ThreadVariable.GetThreadVariableInstance().SetValue(kdexceptionThreadVariable);
                this.View.ShowErrMessage(exceptionDatabase.GetErrMsg(), exceptionDatabase.Message, MessageBoxType.Notice);
                LoggerWithContext.Error(this.View.Context, "AbstractDynamicFormOperation Operation", exceptionDatabase.GetErrMsg(), exceptionDatabase);
                return false;
            }
            catch (KDException exception)
            {
                this.View.ShowErrMessage(exception.Message, "", MessageBoxType.Notice);
                LoggerWithContext.Error(this.View.Context, "AbstractDynamicFormOperation Execute", exception.Message, exception);
                return false;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// 显示影响范围
        /// </summary>
        private string ShowAffectInfo(BeforeDoOperationEventArgs bdoArgs)
        {
            // Builds the affected-range text: the operation name and the count of distinct
            // selected primary keys, then up to 10 bill numbers separated by commas, ending in "
            // ..." when more keys are selected. For example, 12 distinct rows give the count 12,
            // ten bill numbers and the ellipsis.
            string alterInfo = string.Empty;//操作的时候提示
            //PKValue主键值前10条
            var pkvalues = ListView.SelectedRowsInfo.Select(p => p.PrimaryKeyValue).Distinct().Take(10).ToList();
            //根据主键ID去重后查找单据编码
            Dictionary<string, string> dictBillno = ListView.SelectedRowsInfo.Select(p => new { p.PrimaryKeyValue, p.BillNo })
            .Distinct().ToDictionary(k => k.PrimaryKeyValue, v => v.BillNo);
            StringBuilder sb = new StringBuilder();
            foreach (var id in pkvalues)
            {
                if (dictBillno.ContainsKey(id))
                {                    sb.AppendFormat("{0},", dictBillno[id]);                }
            }
            string sbbillnos = string.Empty;
            // The trailing comma left by the loop is removed.
            if (sb.Length > 0)
            {                sbbillnos = sb.ToString().Substring(0, sb.ToString().Length - 1);            }
            int allnums = ListView.SelectedRowsInfo.Select(p => p.PrimaryKeyValue).Distinct().Count();
            if (sbbillnos.Length > 0 && pkvalues.Count < allnums)
            {
                sbbillnos += "  ...";
            }
            // With no selected rows the text stays empty, and the caller then skips confirmation.
            if (allnums > 0)
            {
                alterInfo += string.Format(ResManager.LoadKDString("本次{0}{1}条记录", "002022000006690", SubSystemType.BOS), bdoArgs.Operation.FormOperation.OperationName, allnums);
                if (sbbillnos.Length > 0)
                {
                    alterInfo += string.Format(":{0}", sbbillnos);
                }
            }
            return alterInfo;
        }
        /// <summary>
        /// Fills a template for a bill view. Braces are turned into one separator and the text is
        /// split, so "Delete {FBillNo}?" becomes ["Delete ", "FBillNo", "?"]. Parts that resolve to
        /// a field are replaced by the quoted value, or by the quoted Name of a reference object.
        /// Other parts are kept as literal text, and empty values add nothing.
        /// </summary>
        private string GetMessage(string strBeforeOpAlterInfo)
        {
            string alterInfo = string.Empty;
            strBeforeOpAlterInfo = strBeforeOpAlterInfo.Replace("}", "{");
            string[] fieldPaths = strBeforeOpAlterInfo.Split('{');
            foreach (string fieldPath in fieldPaths)
            {
                Field field = this.View.BusinessInfo.GetField(fieldPath);
                if (field != null)
                {
                    object obj = this.View.Model.GetValue(fieldPath);
                    if (obj is DynamicObject)
                    {
                        DynamicObject dyObj = (DynamicObject)obj;
                        DynamicProperty prop;
                        if (dyObj.DynamicObjectType.Properties.TryGetValue("Name", out prop))
                        {
                            alterInfo += "\"" + dyObj["Name"].ToString() + "\"";
                        }
                    }
                    else if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(obj))
                    {
                        alterInfo += "\"" + obj.ToString() + "\"";
                    }
                }
                else
                {
                    alterInfo += fieldPath;
                }
            }
            return alterInfo;
        }

        /// <summary>
        /// Fills the same kind of template from the selected list rows. A base-data field is read
        /// from its "&lt;key&gt;_Ref" column. At most 10 values are joined with commas, and " ..."
        /// goes inside the quotes when more rows hold the column. For example, 15 rows give ten
        /// values followed by " ...".
        /// </summary>
        private string GetListMessage(string strBeforeOpAlterInfo)
        {
            StringBuilder alterInfo = new StringBuilder();
            strBeforeOpAlterInfo = strBeforeOpAlterInfo.Replace("}", "{");
            string[] fieldPaths = strBeforeOpAlterInfo.Split('{');
            foreach (string fieldPath in fieldPaths)
            {
                Field field = this.ListView.BillBusinessInfo.GetField(fieldPath);
                if (field != null)
                {
                    var key = field is BaseDataField ? fieldPath + "_Ref" : fieldPath;
                    var rows = this.ListView.SelectedRowsInfo.Where(p => p.DataRow != null && p.DataRow.ColumnContains(key));
                    if (rows != null && rows.Count() > 0)
                    {
                        var take = rows.Take(10);
                        var values = take.Select(p => p.DataRow[key]).ToArray();
                        string more = rows.Count() > 10 ? " ..." : "";
                        string enlistedMen = string.Empty;
                        // Only the first value's type is checked, so all values of a column are
                        // treated as reference objects, or all as plain values.
                        if (values[0] is DynamicObject)
                        {                          
                            if (((DynamicObject)values[0]).DynamicObjectType.Properties.ContainsKey("Name"))
                            {
                                enlistedMen= string.Join(",", (from obj in values
                                                               let dyObj = (DynamicObject)obj
                                                               select dyObj["Name"]));
                                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(enlistedMen))
                                {
                                    alterInfo.AppendFormat("\"{0}{1}\"", enlistedMen, more);
                                }
                            }

                        }
                        else
                        {
                            enlistedMen = string.Join(",", values);
                            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(enlistedMen))
                            {
                                alterInfo.AppendFormat("\"{0}{1}\"", enlistedMen, more);
                            }
                        }
                    }
                }
                else
                {
                    alterInfo.Append(fieldPath);
                }
            }
            return alterInfo.ToString();
        }

        /// <summary>
        /// Used when the operation finishes on the multi-thread path: a missing or failed result
        /// reports failure to the workflow through the callback saved by Operation.
        /// </summary>
        protected void AfterOperation(IOperationResult opResult)
        {
            this._operResultFlag = (opResult != null) && opResult.IsSuccess;
            if (!this._operResultFlag)
            {
                this.CallbackWf(this._callbackwfUseMultiThread, false);
            }
        }

        /// <summary>
        /// Set on every Operation call by InitParamUseMultiThread, so the completion path can reach
        /// the caller's workflow callback and earlier result.
        /// </summary>
        protected CallBackWfAfterOperation _callbackwfUseMultiThread;
        protected IOperationResult _resultMultiThread;

        /// <summary>
        /// Runs the operation body. It starts reservations for non-report views, restricts or
        /// aborts on failed reservations, runs ExecuteOperation, and in single-thread mode
        /// post-processes and commits. It returns the new result, or null when aborted or in
        /// multi-thread mode. After a handled exception it returns the incoming result with
        /// IsSuccess cleared, which may be null.
        /// </summary>
        public IOperationResult Operation(CallBackWfAfterOperation callbackwf, IOperationResult result = null)
        {
            if (!(this.View is ISysReportView) && !(this.View is IMoveReportView)
                && !(this.View is ITreeReportView) && !(this.View is ICrossReportView)
                && !(this.View is ISQLReportView) && !(this.View is IWNReportView))
            {
                // Report views never start reservations, so StartedNetworkCtrlResults keeps
                // whatever value it already had for them.
                this.StartedNetworkCtrlResults = this.StartNetworkCtrl();
            }
            try
            {
                if (this.StartedNetworkCtrlResults != null)
                {
                    // With a single reservation, failing to start aborts everything: PassIds is
                    // cleared, the message is shown, the workflow gets false, the reservation is
                    // committed and null is returned. A successful one on a bill view is added to
                    // the view's NetworkCtrlResults.
                    if (this.StartedNetworkCtrlResults.Count == 1)
                    {
                        if (!this.StartedNetworkCtrlResults[0].StartSuccess)
                        {
                            this.PassIds = null;
                            if (result != null)
                            {
                                result.IsSuccess = false;
                            }
                            this.View.ShowMessage(this.StartedNetworkCtrlResults[0].Message, MessageBoxType.Notice);
                            this.CallbackWf(callbackwf, false);
                            CommitNetworkCtrl(this.StartedNetworkCtrlResults); // 执行操作前失败, 结束占位
                            return null;
                        }
                        else if (this.View is IBillView)
                        {
                            ((IBillView)this.View).NetworkCtrlResults.Add(StartedNetworkCtrlResults[0]);
                        }
                        
                    }
                    else
                    {
                        // With several reservations, only keys whose reservation started go
                        // forward. For example, if 3 of 5 start, PassIds holds those 3, and the
                        // other 2 are later added as failed rows by ResetNetworkCtrlOperateResult.
                        var idS = from p in this.StartedNetworkCtrlResults
                                  where p.StartSuccess
                                  select p.InterID;
                        this.PassIds = idS.ToArray<string>();
                        // If no reservation started, each failure message is shown in the batch
                        // tips form and the operation is aborted and committed as in the single
                        // case.
                        if (this.PassIds.Length == 0)
                        {
                            OperateResultCollection resultCollection = new OperateResultCollection();
                            foreach (var item in this.StartedNetworkCtrlResults)
                            {
                                OperateResult operateResult = new OperateResult();
                                operateResult.SuccessStatus = false;
                                operateResult.Message = item.Message;
                                resultCollection.Add(operateResult);
                            }
                            this.View.ShowOperateResult(resultCollection, "BOS_BatchTips");
                            this.CallbackWf(callbackwf, false);
                            CommitNetworkCtrl(this.StartedNetworkCtrlResults); // 执行操作前失败, 结束占位
                            return null;
                        }
                    }
                }
                // Saves the callback and the incoming result so the multi-thread completion path
                // can use them after ExecuteOperation returns.
                this.InitParamUseMultiThread(result, callbackwf);

                IOperationResult opResult = this.ExecuteOperation();

                // In multi-thread mode post-processing and commit are not done here, and null is
                // returned.
                if (!_bUseMultiThread)
                {
                    opResult = this.AfterExcuteOperation(opResult, result, callbackwf);
                }
                else
                {
                    opResult = null;
                }
                if (!_bUseMultiThread)
                {
                    CommitNetworkCtrl(this.StartedNetworkCtrlResults); // 执行操作后结束占位
                }
                return opResult;
            }
            catch (KDNotBuyLicenseException)
            {
                CommitNetworkCtrl(this.StartedNetworkCtrlResults); // 执行操作失败, 结束占位
                throw;
            }
            catch (KDExceptionLicense)
            {
                CommitNetworkCtrl(this.StartedNetworkCtrlResults); // 执行操作失败, 结束占位
                throw;
            }
            catch (KDExceptionValidate exceptionValidate)
            {
                // Handled exceptions commit the reservations, show the error and mark the incoming
                // result failed, then fall through to return it.
                CommitNetworkCtrl(this.StartedNetworkCtrlResults); // 执行操作失败, 结束占位
                this.View.ShowErrMessage(exceptionValidate.Message, exceptionValidate.ValidateString, MessageBoxType.Notice);
                if (result != null)
                {
                    result.IsSuccess = false;
                }
            }
            catch (KDExceptionDatabase exceptionDatabase)
            {
                KDExceptionThreadVariable kdexceptionThreadVariable = new KDExceptionThreadVariable(true);
                ThreadVariable.GetThreadVariableInstance().SetValue(kdexceptionThreadVariable);
                CommitNetworkCtrl(this.StartedNetworkCtrlResults); // 执行操作失败, 结束占位
                this.View.ShowErrMessage(exceptionDatabase.GetErrMsg(), exceptionDatabase.Message, MessageBoxType.Notice);
                LoggerWithContext.Error(this.View.Context, "AbstractDynamicFormOperation Operation", exceptionDatabase.GetErrMsg(), exceptionDatabase);
                if (result != null)
                {
                    result.IsSuccess = false;
                }
            }
            catch (KDException exception)
            {
                CommitNetworkCtrl(this.StartedNetworkCtrlResults); // 执行操作失败, 结束占位
                this.View.ShowErrMessage(exception.Message, "", MessageBoxType.Notice);
                LoggerWithContext.Error(this.View.Context, "AbstractDynamicFormOperation Execute", exception.Message, exception);
                if (result != null)
                {
                    result.IsSuccess = false;
                }
            }
            catch (System.Exception)
            {
                CommitNetworkCtrl(this.StartedNetworkCtrlResults); // 执行操作失败, 结束占位
                throw;
            }
            // Reached only after a handled exception.
            return result;
        }
        private void InitParamUseMultiThread(IOperationResult result, CallBackWfAfterOperation callbackwf)
        {
            _callbackwfUseMultiThread = callbackwf;
            _resultMultiThread = result;
        }

        /// <summary>
        /// Fires the plug-in AfterDoOperation event, merges and shows results, reports the outcome
        /// to the workflow, writes logs and clears the list selection on request. It returns the
        /// new result unchanged.
        /// </summary>
        protected IOperationResult AfterExcuteOperation(IOperationResult opResult
            , IOperationResult result
            , CallBackWfAfterOperation callbackwf
           )
        {

            AfterDoOperation(opResult);

            // When the new result is to be shown, the earlier result's rows and validation errors
            // are appended to it, so one dialog shows both. Otherwise only the earlier result is
            // shown, and only if it has content.
            if (opResult != null && opResult.IsShowMessage)
            {
                if (result != null && result.OperateResult != null && result.OperateResult.Count > 0)
                {
                    foreach (OperateResult item in result.OperateResult)
                    {
                        opResult.OperateResult.Add(item);
                    }
                }
                if (result != null && result.ValidationErrors != null && result.ValidationErrors.Count > 0)
                {
                    foreach (ValidationErrorInfo item in result.ValidationErrors)
                    {
                        opResult.ValidationErrors.Add(item);
                    }
                }
                this.ShowOperationResult(opResult);
            }
            else
            {
                if (result != null)
                {
                    if ((result.OperateResult != null && result.OperateResult.Count > 0) || (result.ValidationErrors != null && result.ValidationErrors.Count > 0))
                    {
                        this.ShowOperationResult(result);
                    }
                }
            }
            // An incoming result with no validation errors decides the workflow outcome by its own
            // IsSuccess, unless the new result failed.
            if (result != null && result.ValidationErrors != null && result.ValidationErrors.Count == 0)
            {
                this.CallbackWf(callbackwf, result.IsSuccess && (opResult == null || opResult.IsSuccess));
            }
            else if (opResult == null || !opResult.IsSuccess || (result != null && result.ValidationErrors != null && result.ValidationErrors.Count > 0))
            {
                this.CallbackWf(callbackwf, false);
            }
            else
            {
                this.CallbackWf(callbackwf, true);
            }
            if (opResult != null)
            {
                this.WriteLog(opResult);
            }
            // The "ClearSelectRows" session key is a one-shot request: the selection is cleared
            // and the key removed, so later operations keep their selection.
            if (this.View is IListView && this.View.Session.ContainsKey("ClearSelectRows"))
            {
                this.ListView.SelectedRowsInfo.Clear();
                this.View.Session.Remove("ClearSelectRows");
            }
            return opResult;
        }

        /// <summary>
        /// Completion wrapper for the multi-thread path. It catches the KD exceptions that
        /// Operation's own try block handles on the single-thread path, shows the error, and
        /// returns the incoming result with IsSuccess cleared.
        /// </summary>
        protected IOperationResult UseMultiThreadAfterExecuteOperation(IOperationResult opResult
                                           , IOperationResult result
                                           , CallBackWfAfterOperation callbackwf

            )
        {
            try
            {
                return AfterExcuteOperation(opResult, result, callbackwf);
            }
            catch (KDExceptionValidate exceptionValidate)
            {
                this.View.ShowErrMessage(exceptionValidate.Message, exceptionValidate.ValidateString, MessageBoxType.Notice);
                if (result != null)
                {
                    result.IsSuccess = false;
                }
                return result;
            }
            catch (KDException exception)
            {
                this.View.ShowErrMessage(exception.Message, "", MessageBoxType.Notice);
                if (result != null)
                {
                    result.IsSuccess = false;
                }
                LoggerWithContext.Error(this.View.Context, "BOS", "UseMultiThreadAfterExecuteOperation error.", exception);
                return result;
            }
            catch (System.Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// The plug-in event is not fired for a null result.
        /// </summary>
        private void AfterDoOperation(IOperationResult opResult)
        {
            if (opResult != null)
            {
                AfterDoOperationEventArgs eventArgs = new AfterDoOperationEventArgs(this.FormOperation, opResult);
                DynamicFormViewPlugInProxy result = this.View.GetService<DynamicFormViewPlugInProxy>();
                result.FireAfterDoOperation(eventArgs);
            }
        }

        /// <summary>
        /// Runs without a workflow callback.
        /// </summary>
        public IOperationResult Operation(IOperationResult result = null)
        {
            return this.Operation(null, result);
        }

        /// <summary>
        /// Writes operation-log entries when the operation is configured to log: one per
        /// permission-denied key, then per result row. On a list view it writes one entry per
        /// selected ID; elsewhere it writes one per result row. Rows already marked HadWriteLog are
        /// skipped.
        /// </summary>
        public virtual void WriteLog(IOperationResult result)
        {
            if (!this.FormOperation.WriteOperateLog)
            {
                return;
            }
            List<LogObject> logList = new List<LogObject>();
            List<PermissionAuthResult> lstPermissionFailed;
            if ((this.results != null) && (this.results.Count > 0))
            {
                lstPermissionFailed = (from p in this.results
                                       where p.Passed == false
                                       select p).ToList<PermissionAuthResult>();
                foreach (PermissionAuthResult item in lstPermissionFailed)
                {
                    logList.Add(this.GetLogObject(item.Message, item.Id));
                }
            }
            // A null result writes a single entry with the operation name through the two-argument
            // overload and returns.
            if (result == null)
            {
                this.WriteLog(this.FormOperation.OperationName, "");
                return;
            }
            if (this.View is IListView)
            {
                // On a list view with no selected IDs, no per-row entries are written.
                if (this.SelectedIDs == null)
                {
                    return;
                }
                var operateResults = (from e in result.OperateResult
                                      where e.PKValue != null
                                      select e).ToList<OperateResult>();
                if (operateResults == null)
                {
                    return;
                }
                Dictionary<string, OperateResult> operateResultDict = new Dictionary<string, OperateResult>();
                foreach (OperateResult current in operateResults)
                {
                    // If two rows share a key, the later one replaces the earlier one.
                    operateResultDict[current.PKValue.ToString()] = current;
                }
                OperateResult opsResult = null;
                foreach (var id in this.SelectedIDs)
                {
                    opsResult = null;
                    // For example, with IDs {1,2} selected and a result row for 1 only, ID 1 is
                    // logged with its row's message and ID 2 with a generic success text. That
                    // success text is used only when the result has no interaction context.
                    if (operateResultDict.TryGetValue(id.ToString(), out opsResult))
                    {
                        if (!opsResult.HadWriteLog)
                        {
                            logList.Add(GetLogObject(opsResult.Message, id.ToString()));
                        }
                    }
                    else if (result.InteractionContext == null)
                    {
                        logList.Add(GetLogObject(this.FormOperation.OperationName.ToString() + ResManager.LoadKDString("成功", "002022030011581", SubSystemType.BOS), id.ToString()));
                    }
                }
            }
            else
            {
                // Non-list views log every row not already logged; a null key is logged as an
                // empty string.
                foreach (OperateResult item in result.OperateResult)
                {
                    if (!item.HadWriteLog)
                    {
                        logList.Add(this.GetLogObject(item.Message, item.PKValue == null ? "" : item.PKValue.ToString()));
                    }

                }
            }

            this.BatchWriteLog(logList);
        }
        /// <summary>
        /// Forwards to Operation with no incoming result and no workflow callback.
        /// </summary>
        public IOperationResult Operation(DynamicFormViewPlugInProxy proxy)
        {
            return this.Operation((IOperationResult)null);
        }

        /// <summary>
        /// True when at least one row succeeded. For example, rows {false, true} give true; no rows
        /// give false.
        /// </summary>
        public bool IsRefreshList(IOperationResult result)
        {
            bool retval = false;
            if (result.OperateResult != null && result.OperateResult.Count > 0)
            {
                for (int i = 0; i < result.OperateResult.Count; i++)
                {
                    retval |= result.OperateResult[i].SuccessStatus;
                }
            }
            return retval;
        }

        /// <summary>
        /// Shows a result to the user. A custom message form takes over when one is set. Otherwise
        /// permission denials, reservation failures and validation errors are merged into the
        /// result rows, which are reordered for entry operations and named. The rows are then shown
        /// as a batch list, a single message, or a warning to confirm.
        /// </summary>
        public virtual void ShowOperationResult(IOperationResult result)
        {
            // On a list view with no selection nothing is shown.
            if (this.View is IListView && SelectedIDs == null)
            {
                return;
            }
            // A null result becomes an empty one, so the collections below can be read.
            if (result == null)
            {
                result = new OperationResult();
            }
            // With a custom form, the result is stored under both session keys for that form.
            // "_OperationResultForShow_" is removed as soon as the show call returns, while
            // "_OperationResultKey_" is removed only in the ShowForm callback.
            if (!string.IsNullOrWhiteSpace(result.CustomMessageFormId))
            {
                this.View.Session["_OperationResultKey_"] = result;
                this.View.Session["_OperationResultForShow_"] = result;
                DynamicFormShowParameter paramter = result.CustomMessageFormParameter;
                if (paramter == null)
                {
                    paramter = new DynamicFormShowParameter();
                }
                paramter.FormId = result.CustomMessageFormId;
                paramter.ParentPageId = this.View.PageId;
                if (string.Equals(result.CustomMessageFormId, "BOS_K3Displayer", StringComparison.OrdinalIgnoreCase))
                {
                    this.View.ShowK3Displayer(result.CustomMessageModel, null, "BOS_K3Displayer");
                }
                else
                {
                    this.View.ShowForm(paramter, delegate (FormResult formResult)
                    {
                        this.View.Session.Remove("_OperationResultKey_");
                    });
                }
                this.View.Session.Remove("_OperationResultForShow_");
                return;
            }
            //首先获得operation可返回列表
            OperateResultCollection resultCollection = result.OperateResult;
            #region 关联操作(例如单据审核导致工单下达[返回结果放到同一个result中])
            //因为前面返回不支持多result，但是关联操作时具体的审核操作返回的是审核结果，下达操作返回的是下达结果
            if (this.results != null && this.results.Count > 0)
            {
                // Adds a failed row for each denied permission result the operation did not
                // already report, so a key is not listed twice. For example, with A and B denied
                // and a result row for A, only B is added. The match uses Equals of the permission
                // Id against PKValue.
                List<PermissionAuthResult> lstPermissionFailed = new List<PermissionAuthResult>();
                bool isexist = false;
                foreach (var item in this.results)
                {
                    if (!item.Passed)//主操作失败的
                    {
                        isexist = true;
                        foreach (var OpResult in resultCollection)
                        {
                            if (item.Id.Equals(OpResult.PKValue))
                            {
                                isexist = false;
                                break;
                            }
                        }
                        if (isexist)
                        {
                            lstPermissionFailed.Add(item);
                        }
                    }
                }
                foreach (var item in lstPermissionFailed)
                {
                    resultCollection.Add(new OperateResult()
                    {
                        PKValue = item.Id,
                        SuccessStatus = false,
                        Message = item.Message,
                        Name = this.FormOperation.OperationName
                    });
                }
            }
            #endregion
            // Reservation failures are appended to the same collection.
            resultCollection = this.ResetNetworkCtrlOperateResult(resultCollection);
            //检查错误列表，在operationResult中转化为更详细的内容
            bool isWarning = false;//是否第一条为进度类型
            // resultCollection is the same object as result.OperateResult, so the validation rows
            // added here also appear in the list shown below. isWarning becomes true if any
            // validation error is a warning.
            this.GetFormatValidationInfo(result, ref isWarning);
            #region 分录操作
            //针对列表界面的操作 分录操作会获取到分录ID组成的List传进来；
            OperateResultCollection newList = new OperateResultCollection();
            // For entry operations on a list, rows follow the PKEntryIDs order first and any
            // others follow. Rows without a key are dropped. For example, PKEntryIDs [5,3] and
            // rows for 3, 5 and 7 give 5, 3, 7.
            if (this.View is IListView && this.PKEntryIDs != null)
            {
                //主体前台选中的ID
                var PKIDs = (from e in resultCollection
                             where e.PKValue != null
                             select e).ToList<OperateResult>();
                //排序选中的单据，因为选择的先后顺序会影响前台业务流程
                for (int i = 0; i < this.PKEntryIDs.Length; i++)
                {
                    string id = this.PKEntryIDs[i].ToString();
                    if (id == "")
                    {
                        continue;
                    }
                    foreach (var item in PKIDs)
                    {
                        if (item.PKValue.ToString() == id)
                        {
                            if (!newList.Contains(item))
                            {
                                newList.Add(item);
                            }
                        }
                    }
                }
                foreach (var pkid in PKIDs)
                {
                    if (!this.PKEntryIDs.Contains(pkid.PKValue.ToString()))
                    {
                        newList.Add(pkid);
                    }
                }
            }
            else
            {
                newList = resultCollection;
            }
            // Row names are completed with the operation name and the bill identifiers.
            this.GetFormatResultCollection(result, newList);
            #endregion
            // The result is available in the session while the dialog is being shown and is
            // removed at the end.
            this.View.Session["_OperationResultForShow_"] = result;
            // List views and bill views use different batch forms when there is more than one row.
            if (newList.Count > 1)
            {
                if (this.View is IListView)
                {
                    this.View.ShowOperateResult(newList, "BOS_ListBatchTips");
                }
                else
                {
                    this.View.ShowOperateResult(newList, "BOS_BillBatchTips");
                }
            }
            else if (isWarning)
            {
                // A warning with one row asks whether to continue. On Yes, warnings are ignored
                // and only that row's key is re-run through ExecuteSingleOperation.
                string message = newList[0].Message + "\r\n" + ResManager.LoadKDString("是否继续?", "002420030023182", SubSystemType.BOS);
                this.View.ShowMessage(message, MessageBoxOptions.YesNo, delegate (MessageBoxResult msgResult)
                {

                    if (msgResult != MessageBoxResult.Yes)
                    {
                        return;
                    }
                    // 对警告结果进行确认操作		
                    OperateOptionUtils.SetIgnoreWarning(this.Option, true);
                    IOperationResult opResult = this.ExecuteSingleOperation(newList[0].PKValue);

                    string isInteraction = $"IsInteraction_{this.View.PageId}";
                    // DoInteraction is skipped when the page flag shows that an interaction dialog
                    // is already on screen. The flag is removed afterwards so it does not affect
                    // the next result.
                    bool isInteractionResult = this.Option.GetVariableValue(isInteraction, false);
                    //是否走交互操作，交互操作的逻辑在后续方法中执行
                    if (!isInteractionResult)
                    {
                        this.DoInteraction(opResult);
                    }                    
                    this.Option.RemoveVariable(isInteraction);

                    // The plug-in event fires, and the new result is shown recursively if it asks
                    // to be shown and has content.
                    this.AfterDoOperation(opResult);

                    if (opResult != null && opResult.IsShowMessage)
                    {
                        if ((opResult.OperateResult != null && opResult.OperateResult.Count > 0) || (opResult.ValidationErrors != null && opResult.ValidationErrors.Count > 0))
                        {
                            this.ShowOperationResult(opResult);
                        }
                    }
                });
            }
            else
            {
                if (newList.Count > 0)
                {
					// The row's MessageType picks a notice, warning or error box. Any batch result
					// page opened earlier for this view is then closed, so an old list does not
					// stay beside the new message.
					if(newList[0].MessageType == MessageType.Normal)
                	    this.View.ShowMessage(newList[0].Message, MessageBoxType.Notice);
					else if (newList[0].MessageType == MessageType.Warning)
                	    this.View.ShowWarnningMessage(newList[0].Message, "", MessageBoxOptions.OK, null, MessageBoxType.Advise);
					else
                	    this.View.ShowErrMessage(newList[0].Message, "", MessageBoxType.Notice);
                    string batchPageId = this.View.PageId + "_ShowOperateResult";
                    IDynamicFormView batchView = this.View.GetView(batchPageId);
                    if (batchView != null)
                    {
                        batchView.Close();
                        this.View.SendDynamicFormAction(batchView);
                    }
                }
            }
            this.View.Session.Remove("_OperationResultForShow_");
        }

        /// <summary>
        /// Turns each validation error into a failed result row carrying its key, field, row index
        /// and title. Warnings get MessageType.Warning and also set isWarning. Rows the collection
        /// already Contains are not added again.
        /// </summary>
        protected virtual void GetFormatValidationInfo(IOperationResult result, ref bool isWarning)
        {
            OperateResultCollection opResults = result.OperateResult;
            foreach (ValidationErrorInfo info in result.ValidationErrors)
            {
                if (info.Level == ErrorLevel.Warning)
                {
                    isWarning = true;
                }
                OperateResult opResult = new OperateResult()
                {
                    PKValue = info.BillPKID,
                    DisplayToFieldKey = info.DisplayToFieldKey,
                    RowIndex = info.RowIndex,
                    Name = info.Title,
                    SuccessStatus = false,
                    Message = info.Message,
                    MessageType = (info.Level == ErrorLevel.Warning ? MessageType.Warning : MessageType.Normal)
                };
                if (!opResults.Contains(opResult))
                {
                    opResults.Add(opResult);
                }
            }
        }

        /// <summary>
        /// On a list view, fills the empty Name of each result row with "operation：bill identifier"
        /// by matching the row's key to the selected rows. On other views, the operation name is
        /// prefixed to names that do not already contain it.
        /// </summary>
        protected virtual void GetFormatResultCollection(IOperationResult result, OperateResultCollection newList)
        {
            #region 组合单据类型
            if (this.View is IListView)
            {
                ListSelectedRowCollection dealedRows = ListView.CanDealWithRows;
                object[] ids = null;
                BillStatusField statusField = null;

                var param = this.FormOperation.Parmeter as StatusConvertItem;
                if (param != null)
                {
                    statusField = (BillStatusField)this.ListView.BillBusinessInfo.GetField(param.ConvertStatusKey);
                }
                // For a status conversion on a field whose entity element type is neither 34 nor
                // 38, entry IDs and entry keys are used; otherwise header IDs and header keys are.
                if (statusField != null
                    && statusField.Entity.ElementType != 34
                    && statusField.Entity.ElementType != 38)
                {
                    ids = PKEntryIDs;
                }
                else
                {
                    ids = SelectedIDs;
                }
                if (ids == null)
                {
                    return;
                }
                var pkIDRowDict = new Dictionary<string, ListSelectedRow>();
                if (statusField != null
                    && statusField.Entity.ElementType != 34
                    && statusField.Entity.ElementType != 38)
                {
                    foreach (ListSelectedRow row in dealedRows)
                    {
                        pkIDRowDict[row.EntryPrimaryKeyValue] = row;
                    }
                }
                else
                {
                    foreach (ListSelectedRow row in dealedRows)
                    {
                        pkIDRowDict[row.PrimaryKeyValue] = row;
                    }
                }
                ListSelectedRow currentRow = null;
                string name;
                // The rows are copied so that matched rows can be removed from the copy; a row
                // named for one ID is then not matched again by a later ID.
                var resultCollection = new OperateResultCollection();
                foreach (OperateResult item in newList)
                {
                    resultCollection.Add(item);
                }
                var arrOpList = new List<OperateResult>();
                // A string primary-key type compares keys as strings; otherwise both sides are
                // converted to Int64, and rows whose key cannot be converted are skipped.
                var isGuid = this.View.BillBusinessInfo.GetForm().PkFieldType == EnumPkFieldType.STRING;
                var strPkGuid = string.Empty;
                long lpkId = 0;
                for (int i = 0; i < ids.Length; i++)
                {
                    currentRow = null;
                    name = "";
                    if (pkIDRowDict.TryGetValue(ids[i].ToString(), out currentRow))
                    {
                        name = GetName(currentRow);
                    }
                    // IDs with no matching selected row, or with an empty identifier, leave the
                    // result rows unnamed.
                    if (name != "")
                    {
                        if (isGuid)
                        {
                            strPkGuid = ids[i].ToString();
                        }
                        else
                        {
                            lpkId = Convert.ToInt64(ids[i]);
                        }
                        name = this.FormOperation.OperationName + "：" + name;
                        arrOpList.Clear();
                        foreach (OperateResult op in resultCollection)
                        {
                            if (!op.PKValueIsNullOrEmpty)
                            {
                                if (isGuid)
                                {
                                    if (String.Compare(op.PKValue.ToString(), strPkGuid) != 0)
                                        continue;
                                }
                                else
                                {
                                    try
                                    {
                                        if (Convert.ToInt64(op.PKValue) != lpkId)
                                            continue;
                                    }
                                    catch
                                    {
                                        continue;
                                    }
                                }

                                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(op.Name))
                                {
                                    op.Name = name;
                                }
                                arrOpList.Add(op);
                            }

                        }
                        foreach (OperateResult op in arrOpList)
                        {
                            resultCollection.Remove(op);
                        }
                    }
                }
                return;
            }
            #endregion
            foreach (OperateResult item in newList)
            {
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(item.Name) && !item.Name.Contains(this.FormOperation.OperationName))
                {
                    item.Name = this.FormOperation.OperationName + "：" + item.Name;
                }
            }
        }

        /// <summary>
        /// Picks a display identifier. If the bill number and number are both blank, it uses the
        /// name and then the primary key. If the two match, ignoring case, the bill number is used
        /// once; otherwise they are concatenated, so "A1" and "" give "A1", and "A1" and "B2" give
        /// "A1B2".
        /// </summary>
        protected static string GetName(ListSelectedRow p)
        {
            if (string.IsNullOrWhiteSpace(p.BillNo) && string.IsNullOrWhiteSpace(p.Number))
            {
                if (!string.IsNullOrWhiteSpace(p.Name))
                {
                    return p.Name;
                }
                return p.PrimaryKeyValue;
            }
            else if (string.Equals(p.BillNo, p.Number, StringComparison.OrdinalIgnoreCase))
            {
                return p.BillNo;
            }
            return p.BillNo + p.Number;
        }

        /// <summary>
        /// The base returns null. The warning confirmation paths call this for a single key, so
        /// subclasses override it to re-run one record.
        /// </summary>
        protected virtual IOperationResult ExecuteSingleOperation(object Id)
        {
            return null;
        }

        /// <summary>
        /// The base returns null. A null result means AfterExcuteOperation fires no plug-in event,
        /// writes no log and reports failure to the workflow.
        /// </summary>
        protected virtual IOperationResult ExecuteOperation()
        {
            return null;
        }

        /// <summary>
        /// Returns a fixed permission item id for the edit and view statuses, and empty for any
        /// other status. It needs a bill view.
        /// </summary>
        protected string GetPermissionItemId()
        {
            if (this.BillView.OpenParameter.Status == OperationStatus.EDIT)
            {
                return "f323992d896745fbaab4a2717c79ce2e";
            }
            if (this.BillView.OpenParameter.Status == OperationStatus.VIEW)
            {
                return "6e44119a58cb4a8e86f6c385e14a17ad";
            }
            return "";
        }

        /// <summary>
        /// The form caption is merged first with no separator, then the operation title after " -
        /// ".
        /// </summary>
        protected void SetFormTitle(LocaleValue operationTilte)
        {
            LocaleValue baseTitle = this.BillView.LayoutInfo.GetFormAppearance().Caption;
            LocaleValue title = new LocaleValue();
            title.Merger(baseTitle, "", true);
            title.Merger(operationTilte, " - ", true);
            this.BillView.SetFormTitle(title);
        }

        /// <summary>
        /// The operation name comes from the form's metadata entry with the matching operation id,
        /// falling back to a localized default. Statuses other than add, edit and view pass a null
        /// title.
        /// </summary>
        protected void SetFormTitleByOperationStatus(OperationStatus status)
        {
            LocaleValue operationTilte = null;
            if (status == OperationStatus.ADDNEW)
            {
                var newOperation = this.View.BillBusinessInfo.GetForm().FormOperations.FirstOrDefault(f => { return f.OperationId == FormOperation.Operation_New; });
                operationTilte = newOperation != null ? newOperation.OperationName :
                    new LocaleValue(ResManager.LoadKDString("新增", "002012030003334", SubSystemType.BOS), View.Context.UserLocale.LCID);
            }
            else if (status == OperationStatus.EDIT)
            {
                var editOperation = this.View.BillBusinessInfo.GetForm().FormOperations.FirstOrDefault(f => { return f.OperationId == FormOperation.Operation_Edit; });
                operationTilte = editOperation != null ? editOperation.OperationName :
                    new LocaleValue(ResManager.LoadKDString("修改", "002012030033109", SubSystemType.BOS), View.Context.UserLocale.LCID);
            }
            else if (status == OperationStatus.VIEW)
            {
                var viewOperation = this.View.BillBusinessInfo.GetForm().FormOperations.FirstOrDefault(f => { return f.OperationId == FormOperation.Operation_View; });
                operationTilte = viewOperation != null ? viewOperation.OperationName :
                   new LocaleValue(ResManager.LoadKDString("查看", "002012030003421", SubSystemType.BOS), View.Context.UserLocale.LCID);
            }
            this.SetFormTitle(operationTilte);
        }

        /// <summary>
        /// Opens a modal download form that receives the URL as a custom parameter.
        /// </summary>
        protected void DownLoadFile(string url)
        {
            DynamicFormShowParameter parameter = new DynamicFormShowParameter();
            parameter.FormId = "BOS_FileDownLoad";
            parameter.OpenStyle.ShowType = ShowType.Modal;
            parameter.CustomParams.Add("url", url);
            this.View.ShowForm(parameter);
        }

        /// <summary>
        /// Copies workflow markers from the view's open parameters into the given option: the
        /// presence of "workflowHandled" becomes true, and a non-empty "TemplateId" is copied as a
        /// string.
        /// </summary>
        protected void RegisterWorkFlowParam(OperateOption op)
        {
            if (this.View.OpenParameter.GetCustomParameter("workflowHandled") != null)
            {
                op.SetVariableValue("workflowHandled", true);
            }
            object workflowCategory = this.View.OpenParameter.GetCustomParameter("TemplateId");
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(workflowCategory))
            {
                op.SetVariableValue("TemplateId", workflowCategory.ToString());
            }
        }

        /// <summary>
        /// On confirmation, warnings are ignored and either one record or the whole operation is
        /// re-run. A rejection does nothing and does not invoke the callback.
        /// </summary>
        public void WarnningCallBack(bool isOk, object id = null, Action<IOperationResult> callback = null)
        {
            if (isOk)
            {
                // 对警告结果进行确认操作		            
                OperateOptionUtils.SetIgnoreWarning(Option, true);
                IOperationResult opResult = null;
                if (id != null)
                {
                    opResult = this.ExecuteSingleOperation(id);
                }
                else
                {
                    opResult = this.ExecuteOperation();
                }
                // 当且仅当返回结果不为空且没有交互选项时才做确认操作
                if (opResult != null && (opResult.InteractionContext == null
                    || !opResult.ValidationErrors.Any(ei => ei.Level == ErrorLevel.Warning))) //判断是否影响交互界面显示
                {
                    this.AfterDoOperation(opResult);
                }
                callback?.Invoke(opResult);
            }
        }

        /// <summary>
        /// Writes one failure log entry for an automatic operation. On a list view it describes the
        /// selected rows, limited to errorPks when given, and at most three are listed. On other
        /// views it describes the bill in the model.
        /// </summary>
        protected virtual void AutoOperationWriteLog(IEnumerable<string> errorPks = null)
        {
            var number = string.Empty;
            var id = string.Empty;
            long orgId = 0;
            var businessInfo = this.View.Model.BillBusinessInfo;
            var isNeedSubOp = false;
            if (this.View is IListView)
            {
                // For example, five failing rows give isNeedSubOp = true, the first three IDs and
                // bill numbers, and "..." in the description. orgId ends up as the main org of the
                // last listed row.
                var selectedRows = errorPks != null && errorPks.Any() ? this.SelectedRows.Where(r => errorPks.Contains(r.PrimaryKeyValue)) : this.SelectedRows;
                isNeedSubOp = selectedRows.Count() > 3;
                selectedRows = isNeedSubOp ? selectedRows.Take(3) : selectedRows;
                foreach (var selectedRow in selectedRows)
                {
                    id += selectedRow.PrimaryKeyValue + ",";
                    orgId = selectedRow.MainOrgId;
                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(selectedRow.BillNo))
                    {
                        number += selectedRow.BillNo + ",";
                    }
                }
                // Trailing commas left by the loop are removed.
                number = ObjectUtils.IsNullOrEmptyOrWhiteSpace(number) || number.Length < 1 ? string.Empty : number.Remove(number.Length - 1);
                id = ObjectUtils.IsNullOrEmptyOrWhiteSpace(id) || id.Length < 1 ? string.Empty : id.Remove(id.Length - 1);
            }
            else
            {
                var billInfo = this.View.Model.DataObject;
                id = ObjectUtils.GetString(billInfo["Id"]);
                var billNoField = businessInfo.GetBillNoField();
                if (billNoField != null)
                {
                    number = ObjectUtils.GetString(billInfo[billNoField.PropertyName]);
                }
                var org = businessInfo.MainOrgField;
                if (org != null)
                {
                    // The main organization id is read from the org property name plus "_Id",
                    // defaulting to 0.
                    orgId = ObjectUtils.Object2Int64(billInfo[org.PropertyName + "_Id"], 0);
                }
            }
            // The subsystem id saved by Execute is preferred, and the form's own subsystem is the
            // fallback when none was stored.
            var subSystemId = Option.GetVariableValue<string>("BOS_Operation_OpenParameter_SubSystemId", string.Empty);
            var form = businessInfo.GetForm();
            this.View.Model.WriteLog(new LogObject()
            {
                pkValue = id,
                Description = string.Format(ResManager.LoadKDString("单据编号为{0}{3}的{1}，自动{2}失败！", "002022000006562", SubSystemType.BOS),
                    number, form.Name, this.FormOperation.OperationName, isNeedSubOp ? "..." : ""),
                OperateName = this.FormOperation.OperationName,
                ObjectTypeId = form.Id,
                SubSystemId = ObjectUtils.IsNullOrEmptyOrWhiteSpace(subSystemId) ? form.SubsysId : subSystemId,
                Environment = OperatingEnvironment.BizOperate,
                BizOrgId = orgId,
                EncodeId = number
            });
        }
    }
}
