/*
 * Runs an AI analysis of approval-flow rejections and shows the results on this form. A run starts
 * on load when the parent form is WF_EffAnaly, or when the tbAIAnalysis button is clicked.
 * AIRejectAnalysis clears the previous output and builds AnalysisArgs from this form's fields and
 * the parent's Qc_ parameters. It then shows a progress form, writes an operation log and queues
 * AIAnalysisHelper.RejectAnalysis on a background worker. The worker binds rejected records into
 * FDispositionData, category results into FList and summary or debug text into header fields, then
 * sets ProcessRateValue to 100 and pushes the changes. The entry buttons and row double-click act
 * on the selected FDispositionData row.
 */
using System.ComponentModel;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.Log;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.KDThread;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using static Kingdee.BOS.Workflow.PlugIns.AI.AIAnalysisHelper;


namespace Kingdee.BOS.Workflow.PlugIns.AI
{
    /// <summary>
    /// 驳回原因分析
    /// </summary>
    [Description("驳回原因分析"), HotUpdate]
    public class RejectAnalysisPlugIn : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// 是否调试
        /// </summary>
        protected bool IsDebug
        {
            get
            {
                // The debug flag lets the request and response packets be shown and lifts the
                // five-row cap on results in BindRejectAnalysisResult.
                return ObjectUtils.Object2Bool(this.Model.GetValue("FIsDebug"));
            }
        }
        /// <summary>
        /// 选中行的审批流实例内码
        /// </summary>
        protected string CurrentProcInstId
        {
            get
            {
                // With no selected row the index is negative and an empty id is returned;
                // ShowWorkflowChartForm then does nothing.
                int FCurrentIndex = this.Model.GetEntryCurrentRowIndex("FDispositionData");
                if (FCurrentIndex < 0)
                { return string.Empty; }

                return ObjectUtils.Object2String(this.Model.GetValue("FProcInstId", FCurrentIndex));
            }
        }
        /// <summary>
        /// 界面显示事件（表单打开时）
        /// </summary>
        public override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            //检查页面权限
            bool isRight = CheckRight("67356f7016bc76", ResManager.LoadKDString("驳回原因分析", "00215573000009222", SubSystemType.WORKFLOW));
            // If permission is denied, CheckRight has already disabled tbAIAnalysis and shown the
            // reason, so no automatic analysis runs.
            if (!isRight)
            { return; }
            IDynamicFormView formView = this.View.ParentFormView;
            // The analysis runs automatically only when opened from WF_EffAnaly; otherwise the
            // user starts it with the tbAIAnalysis button.
            if (formView != null && formView.BillBusinessInfo != null && formView.BillBusinessInfo.GetForm().Id.EqualsIgnoreCase("WF_EffAnaly"))
            {
                AIRejectAnalysis();
            }
        }

        /// <summary>
        /// 菜单点击事件
        /// </summary>
        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);
            if (e.BarItemKey.EqualsIgnoreCase("tbAIAnalysis"))
            {
                AIRejectAnalysis();
            }
        }

        /// <summary>
        /// 分录行上的工具栏按钮点击事件
        /// </summary>
        /// <param name="e"></param>
        public override void EntryBarItemClick(BarItemClickEventArgs e)
        {
            base.EntryBarItemClick(e);
            // Both entry buttons act on the currently selected row of FDispositionData.
            if (e.BarItemKey.EqualsIgnoreCase("tbViewProcess"))
            {//查看流程图
                ShowWorkflowChartForm(this.CurrentProcInstId);
            }
            else if (e.BarItemKey.EqualsIgnoreCase("tbShowBill"))
            {//查看单据
                ShowBill();
            }
        }

        /// <summary>
        /// 表体行双击事件
        /// </summary>
        public override void EntityRowDoubleClick(EntityRowClickEventArgs e)
        {
            base.EntityRowDoubleClick(e);
            // A double-click opens the process instance view for the selected row's FProcInstId.
            ShowProcInstView(this.CurrentProcInstId);
        }

        /// <summary>
        /// 判定功能权限
        /// </summary>
        /// <returns></returns>
        private bool CheckRight(string itemId, string name)
        {
            // The permission check is made for a single empty-string organization id, and the item
            // id identifies this function.
            List<PermissionAuthResult> authResultList = this.View.Model.FuncPermissionAuth(new string[] { "" }, itemId, name, true);
            // Only a result with an empty Id and Passed false counts as denial; an empty result
            // list or a passing result returns true.
            PermissionAuthResult result = authResultList.FirstOrDefault(o => o.Id.EqualsIgnoreCase("")
            && o.Passed == false);
            if (result != null)
            {
                this.View.GetMainBarItem("tbAIAnalysis").Enabled = false;
                this.View.ShowMessage(result.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 查看流程实例跟踪界面
        /// </summary>
        /// <param name="procInstId"></param>
        private void ShowProcInstView(string procInstId)
        {
            // A parameterized lookup checks whether the instance id still has a row in
            // T_WF_PROCINST.
            string sql = "SELECT FPROCINSTID FROM T_WF_PROCINST WHERE FPROCINSTID=@FPROCINSTID";
            string bizData = DBServiceHelper.ExecuteScalar<string>(this.Context, sql, "", new SqlParam("@FPROCINSTID", KDDbType.AnsiString, procInstId));
            BillShowParameter showParameter = new BillShowParameter();
            // When no row is found the scalar is empty and WF_ProcInstBillEndHis is opened;
            // otherwise WF_ProcInstBill is opened. Both are read-only, keyed by the instance id.
            showParameter.FormId = StringUtils.IsEmpty(bizData) ? "WF_ProcInstBillEndHis" : "WF_ProcInstBill";
            showParameter.Status = OperationStatus.VIEW;
            showParameter.PKey = procInstId;
            this.View.ShowForm(showParameter);
        }

        /// <summary>
        /// 打开流程图界面
        /// </summary>
        private void ShowWorkflowChartForm(string procInstId)
        {
            if (StringUtils.IsEmpty(procInstId))
            { return; }

            WorkflowPlugInHelper.ShowWorkflowChartFormByProcInstId(this.View, procInstId, ShowType.Floating);
        }

        /// <summary>
        /// 查看单据
        /// </summary>
        private void ShowBill()
        {
            int FCurrentIndex = this.Model.GetEntryCurrentRowIndex("FDispositionData");
            if (FCurrentIndex < 0)
            { return; };

            // FFormId holds a base-data object rather than a string, so a null object means there
            // is no form to open.
            DynamicObject formIdObject = this.Model.GetValue("FFormId", FCurrentIndex) as DynamicObject;
            if (formIdObject == null)
            { return; }

            // The first property of that object gives the form id passed to OpenBillWindow.
            string formId = formIdObject[0].ToString();
            string pkValue = ObjectUtils.Object2String(this.Model.GetValue("FKeyValue", FCurrentIndex));
            if (StringUtils.IsEmpty(pkValue))
            { return; }

            // The bill opens in a floating window, keyed by the row's FKeyValue.
            WorkflowPlugInHelper.OpenBillWindow(this.View, formId, pkValue, Kingdee.BOS.Msg.MsgType.BOS, ShowType.Floating);
        }
        #region Ai分析
        /// <summary>
        /// Ai驳回原因分析
        /// </summary>
        private void AIRejectAnalysis()
        {
            // Earlier output is cleared first so stale rows and text from a previous run never mix
            // with the new results.
            this.Model.SetValue("FSummaryData", "");
            this.Model.SetValue("FAiRequestData", "");
            this.Model.SetValue("FAiResponseData", "");
            this.Model.DeleteEntryData("FList");
            this.Model.DeleteEntryData("FDispositionData");
            AnalysisArgs args = new AnalysisArgs();
            args.Context = this.Context;
            args.IsDebug = this.IsDebug;
            // The limit falls back to 8000 when FRequstDataMaxLen is empty or not numeric.
            int requestDataMaxLen = ObjectUtils.Object2Int(this.Model.GetValue("FRequstDataMaxLen"), 8000);
            args.RequestDataMaxLen = requestDataMaxLen;

            string processingMessage = "正在分析数据";
            // The progress form's completion callback refreshes both entries, plus the request and
            // response fields in debug mode. The worker signals the end by setting
            // ProcessRateValue to 100.
            ViewUtils.ShowProcessFormInCurrentForm(this.View, result =>
            {
                //完成分析
                this.View.UpdateView("FList");
                this.View.UpdateView("FDispositionData");
                if (args.IsDebug)
                {
                    this.View.UpdateView("FAiRequestData");
                    this.View.UpdateView("FAiResponseData");
                }
            }, false, processingMessage);

            // Filters are read only when a parent view exists. For example, Qc_FormIds "A,B"
            // becomes FormIds ["A","B"].
            if (this.View.ParentFormView != null)
            {
                string formIdsStr = ObjectUtils.Object2String(this.View.OpenParameter.GetCustomParameter("Qc_FormIds"));
                if (!StringUtils.IsEmpty(formIdsStr))
                {
                    args.FormIds = formIdsStr.Split(new char[] { ',' });
                }
                string formNames = ObjectUtils.Object2String(this.View.OpenParameter.GetCustomParameter("Qc_FormNames"));
                if (!StringUtils.IsEmpty(formNames))
                {
                    args.FormNames = formNames;
                }
                string beginCreateTime = ObjectUtils.Object2String(this.View.OpenParameter.GetCustomParameter("Qc_ProcInstBeginCreateTime"));
                if (!StringUtils.IsEmpty(beginCreateTime))
                {
                    // Convert.ToDateTime throws on a value it cannot parse, and that happens here
                    // before any background work is queued.
                    args.ProcInstBeginCreateTime = Convert.ToDateTime(beginCreateTime);
                }
                string endCreateTime = ObjectUtils.Object2String(this.View.OpenParameter.GetCustomParameter("Qc_ProcInstEndCreateTime"));
                if (!StringUtils.IsEmpty(endCreateTime))
                {
                    args.ProcInstEndCreateTime = Convert.ToDateTime(endCreateTime);
                }

            }
            // The operation log is written once per run, before the analysis, whatever its
            // outcome.
            WriteOperateLog();
            //在后台线程执行，不然页面会卡死
            MainWorker.QuequeTask(this.View.Context, () =>
            {
                // The result starts as null so the finally block can tell whether RejectAnalysis
                // returned.
                AnalysisResult<RejectAnalysisResult> analysisResult = null;
                try
                {
                    analysisResult = AIAnalysisHelper.RejectAnalysis(args);
                }
                catch (Exception ex)
                {
                    // After an exception the error is shown, logged and pushed. The finally block
                    // still runs with a null result, so the "no result" message also appears.
                    this.View.ShowErrMessage(ex.Message);
                    LoggerWithContext.Error(this.View.Context, "AIRejectAnalysis", "操作出错。", ex);
                    this.View.SendDynamicFormAction(this.View);
                }
                finally
                {
                    if (analysisResult != null)
                    {
                        // The helper's message is shown whenever it is non-empty, including on
                        // success.
                        if (!StringUtils.IsEmpty(analysisResult.message))
                        {
                            this.View.ShowMessage(analysisResult.message);
                        }
                        if (!ListUtils.IsEmpty(analysisResult.Datas))
                        {
                            // Rejected records are bound even when errorCode is non-zero; only the
                            // category results below require errorCode 0.
                            BindDispositionData(analysisResult.Datas);
                        }
                        if (analysisResult.errorCode == 0 && !ListUtils.IsEmpty(analysisResult.Results))
                        {
                            BindRejectAnalysisResult(analysisResult.Results, args.IsDebug);
                        }
                        // The summary is written in every case where a result exists, even if the
                        // summary is empty.
                        this.Model.SetValue("FSummaryData", analysisResult.SummaryData);
                        //分析Ai请求和响应数据
                        if (args.IsDebug)
                        {
                            string aiRequestDataStr = ObjectUtils.Object2String(analysisResult.RequestData);
                            // The request text is prefixed with its length to help judge it
                            // against RequestDataMaxLen.
                            string aiRequestData = $"请求数据包长度：{aiRequestDataStr.Length}\r\n请求数据包：\r\n{aiRequestDataStr}";
                            this.Model.SetValue("FAiRequestData", aiRequestData);
                            string analysisError = "";
                            if (!StringUtils.IsEmpty(analysisResult.AnalysisErrorMessage))
                            {
                                analysisError += analysisResult.AnalysisErrorMessage + "\r\n";
                            }
                            if (!StringUtils.IsEmpty(analysisResult.message))
                            {
                                analysisError += analysisResult.message + "\r\n";
                            }
                            // The elapsed time is measured from the result's CreatedTime to now,
                            // in seconds.
                            double usedTotalSeconds = (DateTime.Now - analysisResult.CreatedTime).TotalSeconds;
                            string aiResponseDataStr = ObjectUtils.Object2String(analysisResult.ResponseData);
                            string aiResponseData = analysisError + $"本次分析耗时：{usedTotalSeconds}秒\r\n返回数据包长度：{aiResponseDataStr.Length}\r\n返回数据包：\r\n{aiResponseDataStr}";
                            // The response field is filled only when ResponseData is non-empty, so
                            // error text alone is not written to it.
                            if (!StringUtils.IsEmpty(analysisResult.ResponseData))
                            {
                                this.Model.SetValue("FAiResponseData", aiResponseData);
                            }
                        }
                    }
                    else
                    {
                        this.View.ShowErrMessage("非常抱歉，本次分析没有结果！");
                    }
                    //进度条设为已完成
                    this.View.Session["ProcessRateValue"] = 100;
                    // Runs on both the success and failure paths, pushing the model changes made
                    // on the worker thread and the completed progress rate to the client.
                    this.View.SendDynamicFormAction(this.View);
                }
            }, ar =>
            {
                // The completion callback only logs failures that carry an exception; successful
                // runs need no action here.
                if (!ar.Success && ar.Exception != null)
                {
                    LoggerWithContext.Error(this.View.Context, "AIRejectAnalysis_End", "操作出错。", ar.Exception);
                }
            });
        }
        #endregion
        /// <summary>
        /// 记录操作日志
        /// </summary>
        private void WriteOperateLog()
        {
            try
            {
                // The log records this form's id and subsystem. Any exception is logged and
                // swallowed so a logging failure cannot stop the analysis.
                LogObject log = new LogObject();
                Form form = this.View.BillBusinessInfo.GetForm();
                log.Description = ResManager.LoadKDString("驳回原因分析", "00215573000009222", SubSystemType.WORKFLOW);
                log.Environment = OperatingEnvironment.Web;
                log.ObjectTypeId = form.Id;
                log.OperateName = ResManager.LoadKDString("驳回原因分析", "00215573000009222", SubSystemType.WORKFLOW);
                log.SubSystemId = form.SubsysId;
                Kingdee.BOS.ServiceHelper.LogServiceHelper.WriteLog(this.Context, log);
            }
            catch (Exception ex)
            {
                LoggerWithContext.Error(this.Context, "AIRejectAnalysis", ex.Message, ex);
            }
        }

        /// <summary>
        /// 绑定驳回单据信息
        /// </summary>
        /// <param name="list"></param>
        private void BindDispositionData(List<AnalysisObject> list)
        {
            // Because the entry is emptied first, the batch-created rows are indexed 0 to Count-1
            // and match the list positions used in the loop.
            this.Model.DeleteEntryData("FDispositionData");
            if (ListUtils.IsEmpty(list))
            { return; }
            this.Model.BatchCreateNewEntryRow("FDispositionData", list.Count);
            for (int index = 0; index < list.Count; index++)
            {
                AnalysisObject obj = list[index];
                this.Model.SetValue("FProcInstId", obj.ProcInstId, index);
                this.Model.SetValue("FProcInstNumber", obj.ProcInstNumber, index);
                this.Model.SetValue("FFormId", obj.FormId, index);
                this.Model.SetValue("FKeyValue", obj.KeyValue, index);
                this.Model.SetValue("FBillNo", obj.BillNo, index);
                this.Model.SetValue("FActivityName", obj.ActivityName, index);
                this.Model.SetValue("FReceiver", obj.Receiver, index);
                this.Model.SetValue("FDisposition", obj.Disposition, index);
            }
            this.View.UpdateView("FDispositionData");
        }

        /// <summary>
        /// 绑定分析结果
        /// </summary>
        /// <param name="list"></param>
        private void BindRejectAnalysisResult(List<RejectAnalysisResult> list,bool isDebug)
        {
            this.Model.DeleteEntryData("FList");
            if (ListUtils.IsEmpty(list))
            { return; }
            // Outside debug mode at most five rows are shown. For example, eight results give rows
            // for the first five in list order, while debug mode shows all eight.
            int bizCount = (!isDebug && list.Count > 5) ? 5 : list.Count;
            this.Model.BatchCreateNewEntryRow("FList", bizCount);
            for(int index=0;index< bizCount; index++)
            {
                RejectAnalysisResult obj = list[index];
                this.Model.SetValue("FCategory", obj.Category, index);
                this.Model.SetValue("FCategoryFrom", obj.CategoryFrom, index);
                this.Model.SetValue("FCategoryDesc", obj.CategoryDesc, index);
                this.Model.SetValue("FPercentage", obj.Percentage, index);
                this.Model.SetValue("FCount", obj.Count, index);
            }
            this.View.UpdateView("FList");
        }
    }
}
