/*
 * Extension methods on IDynamicFormView for showing operation results, running background work and
 * locking or hiding controls. ShowOperationResult either opens the result's custom message form or
 * merges validation errors into the operate-result list and shows that. Each ShowLoadingForm
 * overload disables the given controls, opens the MFG_DataQueryProgress form with the task or
 * operation passed in its parameters, and in the close callback re-enables the controls and hands
 * any returned IOperationResult to ShowOperationResult. RunTask queues work through MainWorker and
 * routes the outcome to a success or an error callback. The lock and hide helpers apply each
 * setting twice: by control key under the FormLoad style, and on the layout's control appearance
 * when one exists.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.KDThread;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.Common;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.Core.MFG.Utils
{
    /// <summary>
    /// K3Form表单操作对象拓展
    /// </summary>
    public static class FormUtils
    {
        #region form form
        /// <summary>
        /// 显示操作结果,自动判断是以窗体形式显示结果还是以批量提示形式显示结果
        /// </summary>
        /// <param name="view">当前视图</param>
        /// <param name="result">操作结果对象</param>
        /// <param name="callback">在弹出结果对话框之前要执行的任务</param>
        public static void ShowOperationResult(this IDynamicFormView view, IOperationResult result, Action<IOperationResult> callback = null)
        {
            // Returning quietly on a null view or result lets callers pass the ReturnData of a
            // closed form without checking it first.
            if (view == null || result == null)
            {
                return;
            }
            // The flag is set before the callback runs, so the callback sees it set and can still
            // change it before anything is shown.
            result.IsShowMessage = true;
            if (callback != null)
            {
                // The callback runs before either display path is chosen, so it can edit the
                // result, including CustomMessageFormId, and thereby change which path is taken.
                callback(result);
            }
            // A non-blank CustomMessageFormId means the result is shown in its own form; otherwise
            // the method falls through to the list of operate results.
            if (!string.IsNullOrWhiteSpace(result.CustomMessageFormId))
            {
                // The result is parked in the session under a fixed key before the form opens; the
                // form's close handler below clears that key.
                view.Session["_OperationResultKey_"] = result;
                // A caller-supplied show parameter is reused so its other settings survive; only
                // FormId and ParentPageId are overwritten on it.
                DynamicFormShowParameter formParam = result.CustomMessageFormParameter;
                if (formParam == null)
                {
                    formParam = new DynamicFormShowParameter();
                }
                formParam.FormId = result.CustomMessageFormId;
                formParam.ParentPageId = view.PageId;
                // The displayer form id is compared ignoring case; in that case the model is shown
                // through ShowK3Displayer and the prepared formParam is not used.
                if (StringUtils.EqualsIgnoreCase(result.CustomMessageFormId, "BOS_K3Displayer"))
                {
                    view.ShowK3Displayer(result.CustomMessageModel);
                    return;
                }
                // Setting the entry to null and then removing it leaves no result in the session
                // after the form closes.
                view.ShowForm(formParam, (r) =>
                {
                    view.Session["_OperationResultKey_"] = null;
                    view.Session.Remove("_OperationResultKey_");
                });
                // Returning here keeps the validation-error path below from also running when a
                // custom form is used.
                return;
            }

            // Validation errors are appended to the result's own OperateResult collection, so the
            // caller's result object is changed in place.
            OperateResultCollection operateResult = result.OperateResult;
            foreach (var item in result.ValidationErrors)
            {
                // Each error becomes a failed entry; only the Warning level maps to
                // MessageType.Warning, and every other level maps to Normal.
                OperateResult key = new OperateResult
                {
                    PKValue = item.BillPKID,
                    RowIndex = item.RowIndex,
                    Name = item.Title,
                    SuccessStatus = false,
                    Message = item.Message,
                    MessageType = item.Level == Kingdee.BOS.Core.Validation.ErrorLevel.Warning ? MessageType.Warning : MessageType.Normal
                };
                // Contains skips an entry the collection already holds, as OperateResult's
                // equality decides, so the same error is not listed twice.
                if (!operateResult.Contains(key))
                {
                    operateResult.Add(key);
                }
            }
            // With no operate results and no validation errors, nothing is shown at all.
            if (operateResult.Count > 0)
            {
                view.ShowOperateResult(operateResult);
            }
        }



        /// <summary>
        /// 显示执行窗体
        /// </summary>
        /// <param name="view">本窗体</param>
        /// <param name="taskItem">任务上下文</param>
        /// <param name="controlItems">需要锁定和解锁的字段</param>
        /// <param name="showModel">窗体显示方式</param>
        /// <param name="isHiddenMin">是否隐藏最小化按钮</param>
        /// <param name="isShowMax">是否显示最大化按钮</param>
        /// <param name="isHiddenClose"> 是否隐藏关闭按钮</param>
        /// <param name="callback">回调函数</param>
        /// <summary>
        /// Shows the loading form of the task with no controls to lock; callBack runs with the
        /// task's result (057 PCPlatFormPlugIn).
        /// </summary>
        public static void ShowLoadingForm(this IDynamicFormView view, TaskProxyItem taskItem, Action<IOperationResult> callBack)
        {
            // Delegates with no controls to lock, a new main tab page, and the minimize, maximize
            // and close buttons all shown.
            ShowLoadingForm(view, taskItem, null, ShowType.MainNewTabPage, false, true, false, callBack);
        }

        public static void ShowLoadingForm(this IDynamicFormView view, TaskProxyItem taskItem, IEnumerable<string> controlItems, ShowType showModel = ShowType.MainNewTabPage,
            bool isHiddenMin = false, bool isShowMax = true, bool isHiddenClose = false,
            Action<IOperationResult> callback = null)
        {
            // Controls are disabled before the progress form opens and re-enabled only in its
            // close callback, so they stay locked while the task form is up; a null list skips
            // both steps.
            if (controlItems != null)
            {
                foreach (var controlItem in controlItems)
                {
                    view.StyleManager.SetEnabled(controlItem, "FormLoad", false);
                    // The appearance step runs only when the layout returns one for the key;
                    // otherwise the keyed FormLoad setting is the only change.
                    ControlAppearance controlAppearance = view.LayoutInfo.GetControlAppearance(controlItem);
                    if (controlAppearance != null)
                    {
                        view.StyleManager.SetEnabled(controlAppearance, null, false);
                    }
                }
            }
            DynamicFormShowParameter param = new DynamicFormShowParameter();
            // A blank or whitespace task title falls back to a localized default caption loaded by
            // resource id.
            string taskName = string.IsNullOrWhiteSpace(taskItem.Title) ? ResManager.LoadKDString("正在查询", "002405000002861", SubSystemType.MFG) : taskItem.Title;
            param.Caption = taskName;
            param.FormId = "MFG_DataQueryProgress";
            // A fresh GUID gives each progress form its own page id, so two tasks opened from one
            // view do not share a page.
            param.PageId = Guid.NewGuid().ToString();
            param.ParentPageId = view.PageId;
            param.OpenStyle.ShowType = showModel;
            // The task item object travels to the progress form in CustomComplexParams under this
            // key, not as a string parameter.
            param.CustomComplexParams["__TaskProxyItem__"] = taskItem;
            param.ShowMaxButton = isShowMax;
            param.HiddenMinButton = isHiddenMin;
            param.HiddenCloseButton = isHiddenClose;

            // The callback fires when the progress form closes; it restores the controls and then
            // reports any result.
            view.ShowForm(param, formResult =>
            {
                // 普通单据解锁操作按钮
                if (controlItems != null)
                {
                    foreach (var controlItem in controlItems)
                    {
                        view.StyleManager.SetEnabled(controlItem, "FormLoad", false);
                        ControlAppearance controlAppearance = view.LayoutInfo.GetControlAppearance(controlItem);
                        if (controlAppearance != null)
                        {
                            view.StyleManager.SetEnabled(controlAppearance, null, true);
                        }
                    }
                }
                // ReturnData is passed on only when it is an IOperationResult; any other return
                // value, or none, ends the callback without a message.
                if (formResult.ReturnData is IOperationResult)
                {
                    ShowOperationResult(view, formResult.ReturnData as IOperationResult, callback);
                }
            });
        }

        /// <summary>
        /// 显示执行窗体
        /// </summary>
        /// <param name="view">本窗体</param>
        /// <param name="taskItem">任务上下文</param>
        /// <param name="controlItems">需要锁定和解锁的字段</param>
        /// <param name="bIsModal">是否模态显示</param>
        /// <param name="callback">回调函数</param>
        public static void ShowLoadingForm(this IDynamicFormView view, TaskProxyItem taskItem, IEnumerable<string> controlItems, bool bIsModal = true,
            Action<IOperationResult> callback = null)
        {
            // Same locking rule as the overload above: a null list skips both disabling and
            // re-enabling.
            if (controlItems != null)
            {
                foreach (var controlItem in controlItems)
                {
                    view.StyleManager.SetEnabled(controlItem, "FormLoad", false);
                    ControlAppearance controlAppearance = view.LayoutInfo.GetControlAppearance(controlItem);
                    if (controlAppearance != null)
                    {
                        view.StyleManager.SetEnabled(controlAppearance, null, false);
                    }
                }
            }
            DynamicFormShowParameter param = new DynamicFormShowParameter();
            string taskName = string.IsNullOrWhiteSpace(taskItem.Title) ? ResManager.LoadKDString("正在查询", "002405000002861", SubSystemType.MFG) : taskItem.Title;
            param.Caption = taskName;
            param.FormId = "MFG_DataQueryProgress";
            param.PageId = Guid.NewGuid().ToString();
            param.ParentPageId = view.PageId;
            // bIsModal picks the tab-page display when true and a floating window when false; this
            // overload leaves the caption-bar buttons at their defaults.
            param.OpenStyle.ShowType = bIsModal ? ShowType.MainNewTabPage : ShowType.Floating;
            param.CustomComplexParams["__TaskProxyItem__"] = taskItem;
            view.ShowForm(param, formResult =>
            {
                // 普通单据解锁操作按钮
                if (controlItems != null)
                {
                    foreach (var controlItem in controlItems)
                    {
                        view.StyleManager.SetEnabled(controlItem, "FormLoad", false);
                        ControlAppearance controlAppearance = view.LayoutInfo.GetControlAppearance(controlItem);
                        if (controlAppearance != null)
                        {
                            view.StyleManager.SetEnabled(controlAppearance, null, true);
                        }
                    }
                }
                if (formResult.ReturnData is IOperationResult)
                {
                    ShowOperationResult(view, formResult.ReturnData as IOperationResult, callback);
                }
            });
        }

        /// <summary>
        /// 【显示操作进度条（任务框架显示）】 显示一个执行进度窗体，可以显示操作执行进度，并可以取消正在执行的操作。
        /// </summary>
        /// <param name="view">插件承载容器</param>
        /// <param name="opCode">操作名称</param>
        /// <param name="controlItems">是否需要锁定和解锁的字段</param>
        /// <param name="queryInterval">执行进度查询间隔（单位：秒）</param>
        /// <param name="bIsModal">是否模态显示</param>
        /// <param name="callback">回调函数</param>
        /// <param name="activeEntityKey">当前界面编码</param>
        /// <returns>返回当前执行中的任务ID</returns>
        public static string ShowLoadingForm(this IDynamicFormView view, string opCode, IEnumerable<string> controlItems,
            int queryInterval = 1, bool bIsModal = true, Action<IOperationResult> callback = null, string activeEntityKey = "")
        {
            // This overload needs a non-null controlItems, because it is enumerated here and again
            // in the close callback without a null check.
            foreach (var controlItem in controlItems)
            {
                view.StyleManager.SetEnabled(controlItem, "FormLoad", false);
                ControlAppearance controlAppearance = view.LayoutInfo.GetControlAppearance(controlItem);
                if (controlAppearance != null)
                {
                    view.StyleManager.SetEnabled(controlAppearance, null, false);
                }
            }

        // The task id is created before the form opens, passed to it in CustomParams and also
        // returned, so the caller and the progress form hold the same id.
        var taskId = Guid.NewGuid().ToString();

            // The operation is looked up on the current form by its code, and its OperationName
            // becomes part of the caption, so opCode must match an operation the form defines.
            var op = view.BillBusinessInfo.GetForm().FormOperations.FirstOrDefault(o => o.Operation == opCode);
            DynamicFormShowParameter param = new DynamicFormShowParameter();
            param.Caption = ResManager.LoadKDString("正在执行 - ", "002405000002862", SubSystemType.MFG) + op.OperationName;
            param.FormId = "MFG_DataQueryProgress";
            param.PageId = Guid.NewGuid().ToString();
            param.ParentPageId = view.PageId;
            param.OpenStyle.ShowType = bIsModal ? ShowType.MainNewTabPage : ShowType.Floating;
            // All four values go into CustomParams as strings; the query interval is an int
            // converted with ToString, so the default 1 becomes "1".
            param.CustomParams["__OPCODE__"] = opCode;
            param.CustomParams["__TASKID__"] = taskId;
            param.CustomParams["__ENTITYKEY__"] = activeEntityKey;
            param.CustomParams["__QueryProgressInterval__"] = queryInterval.ToString();
            view.ShowForm(param, formResult =>
            {
                foreach (var controlItem in controlItems)
                {
                    view.StyleManager.SetEnabled(controlItem, "FormLoad", false);
                    ControlAppearance controlAppearance = view.LayoutInfo.GetControlAppearance(controlItem);
                    if (controlAppearance != null)
                    {
                        view.StyleManager.SetEnabled(controlAppearance, null, true);
                    }
                }
                if (formResult.ReturnData is IOperationResult)
                {
                    ShowOperationResult(view, formResult.ReturnData as IOperationResult, callback);
                }
            });
            // The id is returned as soon as the form is requested; results arrive later through
            // the close callback.
            return taskId;
        }

        public static void RunTask(this IDynamicFormView view, Action taskAction, Action<string> exceptionTask, Action returnTask)
        {
            // The completion delegate receives the outcome, and exactly one of returnTask or
            // exceptionTask runs, chosen by resultData.Success.
            MainWorker.QuequeTask(view.Context, taskAction, resultData =>
            {
                // The view's language is applied first so the localized fallback message below
                // loads in that language.
                CultureInfoUtils.SetCurrentLanguage(view.Context);
                if (resultData.Success)
                {
                    returnTask();
                }
                else
                {
                    // A generic localized message is the default; when resultData carries an
                    // exception, its Message replaces it, so exceptionTask gets the exception's
                    // own text when there is one.
                    string addMessag = ResManager.LoadKDString("任务出现未知错误", "002405030029025", SubSystemType.MFG);
                    if (resultData.Exception != null)
                    {
                        addMessag = resultData.Exception.Message;
                    }
                    exceptionTask(addMessag);
                }
            });
        }

        #endregion

        #region field
        /// <summary>
        /// 锁定字段
        /// </summary>
        /// <param name="view">视图</param>
        /// <param name="control">控件编码</param>
        public static void StdLockField(this IDynamicFormView view, string control)
        {
            // Disables the control by key for the FormLoad style, then on the layout appearance if
            // one exists; the collection overload repeats this for each key.
            view.StyleManager.SetEnabled(control, "FormLoad", false);
            ControlAppearance controlAppearance = view.LayoutInfo.GetControlAppearance(control);
            if (controlAppearance != null)
            {
                view.StyleManager.SetEnabled(controlAppearance, null, false);
            }
        }

        /// <summary>
        /// 锁定字段
        /// </summary>
        /// <param name="view">视图</param>
        /// <param name="controlItems">控件编码集合</param>
        public static void StdLockField(this IDynamicFormView view, IEnumerable<string> controlItems)
        {
            // controlItems must not be null, since it is enumerated directly.
            foreach (var controlItem in controlItems)
            {
                view.StyleManager.SetEnabled(controlItem, "FormLoad", false);
                ControlAppearance controlAppearance = view.LayoutInfo.GetControlAppearance(controlItem);
                if (controlAppearance != null)
                {
                    view.StyleManager.SetEnabled(controlAppearance, null, false);
                }
            }
        }

        /// <summary>
        /// 隐藏字段
        /// </summary>
        /// <param name="view">视图</param>
        /// <param name="control">控件编码</param>
        public static void StdHideField(this IDynamicFormView view, string control)
        {
            // Same two-step pattern as StdLockField, but SetVisible hides the control instead of
            // disabling it.
            view.StyleManager.SetVisible(control, "FormLoad", false);
            ControlAppearance controlAppearance = view.LayoutInfo.GetControlAppearance(control);
            if (controlAppearance != null)
            {
                view.StyleManager.SetVisible(controlAppearance, null, false);
            }
        }

        /// <summary>
        /// 隐藏字段
        /// </summary>
        /// <param name="view">视图</param>
        /// <param name="controlItems">控件编码集合</param>
        public static void StdHideField(this IDynamicFormView view, IEnumerable<string> controlItems)
        {
            // Applies the single-control hiding steps to each key in turn; the collection must not
            // be null.
            foreach (var controlItem in controlItems)
            {
                view.StyleManager.SetVisible(controlItem, "FormLoad", false);
                ControlAppearance controlAppearance = view.LayoutInfo.GetControlAppearance(controlItem);
                if (controlAppearance != null)
                {
                    view.StyleManager.SetVisible(controlAppearance, null, false);
                }
            }
        }
        #endregion

    }
}
