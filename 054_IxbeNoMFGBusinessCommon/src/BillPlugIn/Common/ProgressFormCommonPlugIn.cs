/*
 * Runs a modal progress form for a long task. PreOpenForm reads the task description from the open
 * parameters, OnLoad starts the work, and the progress bar polls OnQueryProgressValue until the
 * task reports 100 or a failure flag is set. Polling then returns the task result to the parent
 * and deregisters the progress entry. An item without a BizActionCallback is queued on MainWorker
 * (DoTask starts it, AsyncCallback records the outcome); one with a callback runs through
 * FormUtils.RunTask on the parent view. With no item, nothing is started here and polling only
 * follows the progress entry under the passed task id.
 */
using Kingdee.BOS;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.KDThread;
using Kingdee.BOS.Log;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.Common;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.ServiceHelper;
using System;
using System.Linq;

namespace IxbeNo.MFG.BusinessCommon.BillPlugIn.Common
{
    /// <summary>
    /// 进度表单的通用插件：启动耗时的业务任务，并显示其执行进度
    /// </summary>
    public class ProgressFormCommonPlugIn : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// Set by worker code and callbacks, read by each poll. Once it is true, the next poll
        /// returns to the parent whatever the progress value.
        /// </summary>
        private bool _catchException;
        private TaskProxyItem TaskProxyItem { get; set; }
        private string TaskId { get; set; }
        private string OpCode { get; set; }
        private string ActiveEnitityKey { get; set; }
        private int QueryProgressInterval { get; set; }
        private bool IsTaskProxyMode { get; set; } // 表示本次调用模式的配置

        public override void PreOpenForm(PreOpenFormEventArgs e)
        {
            base.PreOpenForm(e);
            TaskProxyItem = e.OpenParameter.GetCustomParameter("__TaskProxyItem__", true) as TaskProxyItem;
            OpCode = e.OpenParameter.GetCustomParameter("__OPCODE__", true) as string;
            TaskId = e.OpenParameter.GetCustomParameter("__TASKID__", true) as string;
            ActiveEnitityKey = e.OpenParameter.GetCustomParameter("__ENTITYKEY__", true) as string;
            try
            {
                // 进度查询时间间隔
                QueryProgressInterval = Convert.ToInt32(e.OpenParameter.GetCustomParameter("__QueryProgressInterval__", true));
            }
            catch
            {
                QueryProgressInterval = 1;
            }
            // The form is cancelled only when an item exists without a class or method name,
            // without a callback, and with a blank OpCode. A null item never cancels here.
            if (TaskProxyItem == null || String.IsNullOrWhiteSpace(TaskProxyItem.ClassName) || String.IsNullOrWhiteSpace(TaskProxyItem.MethodName) )
            {
                // 当为空时，至少要有OpCode和IdList，否则无法启动业务操作
                if (String.IsNullOrWhiteSpace(OpCode) && (TaskProxyItem != null && TaskProxyItem.BizActionCallback == null))
                {
                    e.Cancel = true;
                    e.CancelMessage = ResManager.LoadKDString("无效的计算任务信息，通常是没有指示操作名称或类名、方法名导致！", "015065000006065", SubSystemType.MFG);
                }
            }

            // In proxy mode the item's task id and interval replace the values read from the
            // separate parameters above.
            IsTaskProxyMode = (TaskProxyItem != null);
            if (IsTaskProxyMode)
            {
                TaskId = TaskProxyItem.TaskId;
                QueryProgressInterval = TaskProxyItem.ProgressQueryInterval;
            }
        }

        public override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // 通用任务执行机制，参数TaskProxyItem存放的操作信息
            if (IsTaskProxyMode)
            {
                if (TaskProxyItem.BizActionCallback == null)
                {
                    // DoTask runs on the worker, and AsyncCallback receives its outcome.
                    MainWorker.QuequeTask(Context, DoTask, AsyncCallback);
                }
                else
                {
                    this._catchException = false;
                    // The flag is reset and the progress entry registered before the callback
                    // starts, so the callback can report progress and polling can find the entry.
                    TaskProxyServiceHelper.RegisterTaskProgress(Context, TaskId);
                    FormUtils.RunTask(View.ParentFormView, () =>
                    {
                        try
                        {
                            // 执行任务列表
                            if (TaskProxyItem.BizActionCallback != null)
                            {
                                // The task id is appended after the caller's parameters, which
                                // are all passed on, equal values included.
                                TaskProxyItem.BizActionCallback(((object[])TaskProxyItem.Parameters).Concat(new object[] { this.TaskId }).ToArray());
                            }
                        }
                        catch (Exception ex)
                        {
                            // A failure is logged with the method name and flags the form to close
                            // at the next poll.
                            this._catchException = true;
                            string message = string.Empty;
                            message = string.Format("Error:IxbeNo.MFG.BusinessCommon.BillPlugIn.Common.ProgressFormCommonPlugIn,TaskProxyMethod:{0}", TaskProxyItem.MethodName);
                            LoggerWithContext.Error(base.Context, "MFG", message, ex);
                        }
                    }, (message) => { this._catchException = true; }, () => {
                        // On completion the progress is forced to 100 so the next poll closes the
                        // form. If the entry is gone, the run is flagged as failed.
                        TaskProgressItem item = TaskProxyServiceHelper.GetTaskProgress(Context, TaskId);
                        if (item != null)
                        {
                            item.ProgressValue = 100;
                        }
                        else
                        {
                            this._catchException = true;
                        }
                });
                }
            }

            // 启动进度条
            View.GetControl<ProgressBar>("FProgressBar").Start(QueryProgressInterval);
        }

        private void DoTask()
        {
            try
            {
                // Runs on MainWorker's thread. A failure sets the flag, then is shown on the
                // parent form, or only logged when there is no parent view or item.
                TaskProxyServiceHelper.StartTask(Context, TaskProxyItem);
            }
            catch (Exception ex)
            {
                this._catchException = true;
                //业务对象处理异常明细
                string message = String.Empty;
                string stackMessage = String.Empty;
                // The inner exception's message and stack come first, followed by the outer ones,
                // with no separator.
                if (ex.InnerException != null)
                {
                    message = ex.InnerException.Message;
                    stackMessage = ex.InnerException.StackTrace;
                }
                message += ex.Message;
                stackMessage += ex.StackTrace;
                if (this.View.ParentFormView != null && this.TaskProxyItem != null)
                {
                    string errMessage = String.Format(ResManager.LoadKDString("{0}执行发生异常，异常信息：{1}，异常堆栈：{2}", "015099000029344", SubSystemType.MFG), this.TaskProxyItem.MethodName, message, stackMessage);
                    this.View.ParentFormView.ShowErrMessage(errMessage);
                    this.View.SendDynamicFormAction(this.View.ParentFormView);
                }
                else
                {
                    LoggerWithContext.Error(this.Context, "MFG", message + stackMessage, ex);
                }
            }
        }

        /// <summary>
        /// 事件：查询进度值
        /// </summary>
        /// <param name="e"></param>
        public override void OnQueryProgressValue(QueryProgressValueEventArgs e)
        {
            base.OnQueryProgressValue(e);
            // Without a progress entry the form closes without returning any result to the parent.
            TaskProgressItem item = TaskProxyServiceHelper.GetTaskProgress(Context, TaskId);
            if (item == null)
            {
                e.Caption = "";
                e.Value = 100;
                View.Close();
                return;
            }
            e.Caption = item.Message;
            e.Value = item.ProgressValue;

            if (e.Value >= 100 || _catchException)
            {
                // 任务执行完毕，关闭窗口
                View.ReturnToParentWindow(item.Result);
                TaskProxyServiceHelper.DeregisterTaskProgress(Context, TaskId);
            }
        }

        private void AsyncCallback(AsynResult result)
        {
            // A successful result clears the flag and marks progress 100. A null or failed result
            // sets the flag and is logged, with a built exception when none was supplied.
            try
            {
                string message = string.Format("Error:IxbeNo.MFG.BusinessCommon.BillPlugIn.Common.ProgressFormCommonPlugIn,AsyncCallback");
                if (result == null)
                {
                    this._catchException = true;
                    Exception ex = new Exception(message);
                    LoggerWithContext.Error(base.Context, "MFG", message, ex);
                }
                else
                {
                    if (result.Success)
                    {
                        this._catchException = false;
                        TaskProgressItem item = TaskProxyServiceHelper.GetTaskProgress(Context, TaskId);
                        if (item != null)
                        {
                            item.ProgressValue = 100;
                        }
                    }
                    else
                    {
                        this._catchException = true;
                        if (result.Exception != null)
                        {
                            LoggerWithContext.Error(base.Context, "MFG", message, result.Exception);
                        }
                        else
                        {
                            Exception ex = new Exception(message);
                            LoggerWithContext.Error(base.Context, "MFG", message, ex);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // An error thrown while handling the result is reported the same way as in DoTask.
                this._catchException = true;
                //业务对象处理异常明细
                string message = String.Empty;
                string stackMessage = String.Empty;
                if (ex.InnerException != null)
                {
                    message = ex.InnerException.Message;
                    stackMessage = ex.InnerException.StackTrace;
                }
                message += ex.Message;
                stackMessage += ex.StackTrace;

                if (this.View.ParentFormView != null && this.TaskProxyItem != null)
                {
                    string errMessage = String.Format(ResManager.LoadKDString("{0}执行发生异常，异常信息：{1}，异常堆栈：{2}", "015099000029344", SubSystemType.MFG), this.TaskProxyItem.MethodName, message, stackMessage);
                    this.View.ParentFormView.ShowErrMessage(errMessage);
                    this.View.SendDynamicFormAction(this.View.ParentFormView);
                }
                else
                {
                    LoggerWithContext.Error(this.Context, "MFG", message + stackMessage, ex);
                }
            }
        }
    }
}
