/*
 * Shows a progress bar while a planning query runs on a background worker, then passes the query
 * result back to the parent window and closes. Loading starts the bar and queues DoQuery. DoQuery
 * picks one of two service calls by the "ActionName" open parameter, stores the result in a shared
 * field and then sets queryFinished. The progress poll reads server progress by the transaction id
 * that DoQuery creates. Both the poll and the worker callback can return the result, and each
 * checks resultReturned first.
 */
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.KDThread;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.PLN.MrpEntity;
using IxbeNo.Core.MFG.PLN.ParamOption;
using IxbeNo.MFG.ServiceHelper.PLN;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm
{
    [Description("计划员工作台进度条_表单插件")]
    public class PlanWorkBenchProgress : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// 进度条控件
        /// </summary>
        private ProgressBar progressBar;
        /// <summary>
        /// 事务Id
        /// </summary>
        private string transcationID = string.Empty;
        private object queryReslut;
        /// <summary>
        /// Volatile because the worker thread writes this flag while the progress poll reads it.
        /// </summary>
        private volatile bool queryFinished;
        private bool resultReturned;

        public override void OnLoad(EventArgs e)
        {
            BuildPlanWorkBenchItems();
        }

        public override void OnQueryProgressValue(QueryProgressValueEventArgs e)
        {
            base.OnQueryProgressValue(e);
            // 调用服务端获取进度
            IOperationResult result = PlanWorkBenchServiceHelper.GetQueryProgressRate(this.Context, transcationID);
            // If the server gives no MrpProgressContext, the method returns early, so neither the
            // bar update nor the completion check runs on this poll.
            MrpProgressContext progressResult = result.FuncResult as MrpProgressContext;
            if (progressResult == null) return;

            // 只能增加不能倒退
            int maxValue = Convert.ToInt32(Math.Floor(progressResult.ProgressValue));
            // Keeps the bar moving only forward: if the server reports 40.7 (floored to 40) while
            // the bar shows 55, the bar stays at 55.
            if (maxValue >= e.Value)
            {
                e.Value = maxValue;
                e.Caption = progressResult.ProgressMessage;
            }
            // 大于等于100，视作已完成，关闭进度条。
            if (e.Value >= 100 && !queryFinished)
            {
                // The server can reach 100 before DoQuery has stored its result, so the bar is
                // held at 99 until queryFinished is set.
                e.Value = 99;
            }
            else if (e.Value >= 100 && !resultReturned)
            {
                // Set before returning so a later poll or the worker callback does not return the
                // result a second time.
                resultReturned = true;
                FormResult callResult = new FormResult(queryReslut);
                View.ReturnToParentWindow(callResult);
                this.View.Close();
            }
        }

        /// <summary>
        /// 构建计划员工作台物料
        /// </summary>
        private void BuildPlanWorkBenchItems()
        {
            try
            {
                this.progressBar = this.View.GetControl<ProgressBar>("FProgressBar");
                this.progressBar.Visible = true;
                this.progressBar.Start(1);
                // DoQuery runs on the worker. Its completion, whether it succeeds or fails, comes
                // back through AsyncCallback.
                MainWorker.QuequeTask(this.Context, () => { DoQuery(); }, result =>
                {
                    AsyncCallback(result);
                });
            }
            catch (Exception ex)
            {
                View.ShowErrMessage(ResManager.LoadKDString("查询过程遇到未知错误：", "015098000013810", SubSystemType.PLN) + ex.Message, "", MessageBoxType.Advise);
            }
        }

        private void DoQuery()
        {
            // Created inside the worker, so a poll that runs before this line queries with an
            // empty id.
            transcationID = SequentialGuid.NewGuid().ToString("N");
            string actionName = (string)base.View.OpenParameter.GetCustomParameter("ActionName");
            if (actionName == "BuildPlanWorkBenchItems")
            {
                // 计划员工作台
                FilterParameter filterParameter = (FilterParameter)base.View.OpenParameter.GetCustomParameter("FilterParameter");
                List<long> matIds = (List<long>)base.View.OpenParameter.GetCustomParameter("MaterialIds");
                queryReslut = PlanWorkBenchServiceHelper.BuildPlanWorkBenchItems(this.Context, matIds, filterParameter, transcationID);
            }
            else if (actionName == "GetSupplyData")
            {
                // 供需明细
                List<long> materialIds = (List<long>)base.View.OpenParameter.GetCustomParameter("MaterialIds");
                List<long> demandOrgIds = (List<long>)base.View.OpenParameter.GetCustomParameter("DemandOrgIds");
                List<long> supplyOrgIds = (List<long>)base.View.OpenParameter.GetCustomParameter("SupplyOrgIds");
                queryReslut = PLNCommonServiceHelper.GetSupplyData(this.Context, materialIds, demandOrgIds, supplyOrgIds, new GetSupplyBillListOption()).FuncResult;
            }
            // Any other action name leaves queryReslut null, but this still marks the query
            // finished, so null is returned to the parent.
            queryFinished = true;
        }

        /// <summary>
        /// 异步回调更新界面
        /// </summary>
        /// <param name="result"></param>
        private void AsyncCallback(AsynResult result)
        {
            if (result.Success)
            {
                // The progress poll may already have returned the result and closed the form.
                if (resultReturned) return;
                resultReturned = true;
                FormResult callResult = new FormResult(queryReslut);
                View.ReturnToParentWindow(callResult);
                this.View.Close();
            }
            // 更新失败或异常
            else
            {
                // On failure, the form closes without returning any result to the parent.
                View.ShowErrMessage(result.Exception.Message, "", MessageBoxType.Advise);
                this.View.Close();
            }
        }
    }
}
