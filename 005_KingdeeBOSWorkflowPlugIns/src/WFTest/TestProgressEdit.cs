/*
 * Drives the floating progress form that runs a workflow test in the background. The arguments
 * arrive as the testParamObj parameter set by TestBillInputHelper.DoWFTest. After data binding,
 * the test is queued on a worker while the progress bar animates. When the test finishes, the bar
 * is hidden, the form returns true to its parent unless the run failed with an exception, and the
 * form closes.
 */
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.KDThread;
using Kingdee.BOS.Log;
using Kingdee.BOS.Workflow.Models.ServiceArgs;
using Kingdee.BOS.Workflow.ServiceHelper;
using System;
using System.ComponentModel;

namespace Kingdee.BOS.Workflow.PlugIns.WFTest
{
    /// <summary>
    /// 工作流测试，测试进度
    /// </summary>
    [Description("工作流测试，测试进度插件")]
    public class TestProgressEdit : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// 测试参数对象
        /// </summary>
        private WorkFlowTestArgs _testParamObj;

        /// <summary>
        /// 进度条
        /// </summary>
        private ProgressBar _progressBar;

        /// <summary>
        /// 初始化事件
        /// </summary>
        /// <param name="e"></param>
        public override void OnInitialize(InitializeEventArgs e)
        {
            // The progress bar starts hidden and is shown only once the test is queued.
            this._testParamObj = (e.Paramter.GetCustomParameter("testParamObj") as WorkFlowTestArgs);
            this._progressBar = base.View.GetControl<ProgressBar>("FProgressBar");
            this._progressBar.Visible = false;
            base.OnInitialize(e);
        }

        /// <summary>
        /// 数据绑定后
        /// </summary>
        /// <param name="e"></param>
        public override void AfterBindData(EventArgs e)
        {
            if (this._progressBar != null)
            {
                this._progressBar.SetValue(1);
                this._progressBar.Start(1);
                this._progressBar.Visible = true;
            }
            // The test runs off the form's thread, and the second delegate runs when it completes.
            MainWorker.QuequeTask(base.Context, delegate
            {
                // 启动工作流测试
                BOSWorkflowServiceHelper.StartWFTest(base.Context, this._testParamObj);
            }, delegate (AsynResult result)
            {
                if (this._progressBar != null)
                {
                    this._progressBar.SetValue(100);
                }
                View.GetControl("FProgressBar").Visible = false;
                // Only a failure carrying an exception is logged and skips returning true. Every
                // other outcome returns true, which makes the parent open the result form.
                if (!result.Success && result.Exception != null)
                {
                    LoggerWithContext.Error(base.Context, "Kingdee.BOS.Workflow.PlugIns.WFTest", "WorkFlow TestProgressEdit AfterBindData Method Exception", result.Exception);
                }
                else
                {
                    View.ReturnToParentWindow(true);
                }
                // The form closes in every outcome.
                View.Close();
            });
        }

        /// <summary>
        /// 获取进度条的当前进度
        /// </summary>
        /// <param name="e"></param>
        public override void OnQueryProgressValue(QueryProgressValueEventArgs e)
        {
            // The value is not tied to the test's real progress: each poll adds 10, for example 1,
            // 11 and on to 91, then 101. Once the value is 100 or more, the bar resets to 1 and
            // restarts.
            if (e.Value >= 100)
            {
                this._progressBar.SetValue(1);
                this._progressBar.Start(1);
            }
            else
            {
                e.Value += 10;
            }
            base.OnQueryProgressValue(e);
        }
    }
}
