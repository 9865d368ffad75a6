/*
 * A progress dialog that reads a list of document keys passed in by the opener, starts a progress
 * bar and queues a background task that updates purchase cost details for those keys. When the
 * task succeeds it sets isComplete and processRate, and the completion callback closes the dialog.
 * BeforeClosed reads these fields and hasException: before completion it asks the user to confirm
 * leaving, and after success it refreshes the parent form. A failure goes through ExceptionEvent,
 * which shows the message and closes the dialog once the user acknowledges it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.KDThread;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.FIN.ServiceHelper;

namespace IxbeNo.FIN.HS.Business.PlugIn
{
    [HotUpdate]
    [Description("获取成本明细进度")]
    public class HSPurchaseGetCostDetailProgress : AbstractDynamicFormPlugIn
    {
        List<Int64> lstPkValue = new List<Int64>();
        private ProgressBar progressBar;
        private bool hasException;
        private int processRate;
        private bool isComplete;
        public event ExceptionEventHandler ExceptionEvent;
        public delegate void ExceptionEventHandler(string stackTrace, string msg);

        public override void AfterBindData(EventArgs e)
        {
            // 获取打开参数，单据主键列表
            this.lstPkValue = (this.View.OpenParameter.GetCustomParameter("lstPkValue") as List<Int64>);
            this.progressBar = this.View.GetControl<ProgressBar>("FProgressBar");
            this.progressBar.Start(1);
            this.progressBar.InvokeControlMethod("SetCurrentValue", new object[] { 0 });
            this.progressBar.Text = ResManager.LoadKDString("开始...", "003198000003217", SubSystemType.FIN, new object[0]);
            this.ExceptionEvent = this.ExceptionHander;
            // GetCheckResult runs on a worker thread, and AsyncCallback runs after it finishes.
            MainWorker.QuequeTask(this.Context, delegate
            {
                this.GetCheckResult();
            }, delegate (AsynResult result)
            {
                this.AsyncCallback(result);
            });
        }

        /// <summary>
        /// 获取成本明细数据
        /// </summary>
        private void GetCheckResult()
        {
            try 
            {
                // An empty list skips the service call but still counts as complete, so the dialog
                // closes at once.
                if (this.lstPkValue.Count > 0)
                {
                    PurchaseCostDetailServiceHelper.UpdatePurchaseCostDetail(this.Context, this.lstPkValue);
                }
                this.isComplete = true;
                this.processRate = 100;
            }
            catch (Exception ex)
            {
                this.ExceptionEvent = this.ExceptionHander;
                this.ExceptionEvent(ex.StackTrace, ex.Message);
            }
        }

        private void AsyncCallback(AsynResult result)
        {
            // After a failure isComplete stays false, so the dialog stays open until the error
            // message is acknowledged.
            if (this.isComplete)
            {
                this.View.Close();
            }
        }

        /// <summary>
        /// Left empty, so the progress bar is never advanced after its start value of 0.
        /// </summary>
        public override void OnQueryProgressValue(QueryProgressValueEventArgs e) {}

        public override void BeforeClosed(BeforeClosedEventArgs e)
        {
            // When hasException is set, a close coming from the error or confirm handlers goes
            // through without prompting.
            if (!this.hasException && this.processRate < 100)
            {
                string text = ResManager.LoadKDString("正在获取成本明细，是否要退出？", "003043000021800", SubSystemType.FIN, new object[0]);
                this.View.ShowMessage(text, MessageBoxOptions.YesNo, delegate(MessageBoxResult result)
                {
                    if (result == MessageBoxResult.Yes)
                    {
                        this.View.ParentFormView.Refresh();
                        this.View.ParentFormView.SendDynamicFormAction(this.View);
                        // Setting hasException makes the Close below pass BeforeClosed again
                        // without a second prompt.
                        this.hasException = true;
                        this.View.Close();
                    }
                }, "", MessageBoxType.Notice);
                // The current close is cancelled, and the confirm callback closes the dialog later
                // if the user agrees.
                e.Cancel = true;
            }
            if (this.processRate == 100)
            {
                this.View.ParentFormView.Refresh();
                this.View.ParentFormView.SendDynamicFormAction(this.View);
            }
        }

        private void ExceptionHander(string stackTrace, string msg)
        {
            this.hasException = true;
            this.View.ShowMessage(msg, MessageBoxOptions.OK, delegate(MessageBoxResult result)
            {
                if (result == MessageBoxResult.OK)
                {
                    this.View.Close();
                }
            }, msg, MessageBoxType.Advise);
        }
    }
}
