/*
 * Backs an MRP calculation-data analysis form that measures stored MRP run data, works out how
 * many runs to keep and delete, and starts cleanup or a scheduled batch delete. The toolbar
 * analysis sends the form's data object to a server task and swaps in the object it returns, which
 * fills the totals the other handlers read. Edits to the reserve and per-delete counts are checked
 * before they are committed. A committed reserve count then recomputes the reserved and releasable
 * data volume and a suggested per-delete count. Cleanup runs after a platform operation succeeds
 * and is picked by its operation number, mostly behind Yes/No prompts, while the create-schedule
 * button opens a schedule-parameter form.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Kingdee.BOS;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Kingdee.BOS.ServiceHelper;
using IxbeNo.Core.MFG.Common;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.BusinessCommon;
using IxbeNo.MFG.ServiceHelper.PLN;

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm
{
    [Description("MRP运算数据分析-表单")]
    public class MRPCalDataAnalysisEdit : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// Decimal places used when rounding the reserved data volume in ReserveCalCountChanged;
        /// for example, 1.234 per run times 20 runs rounds to 24.68.
        /// </summary>
        protected int Precision = 2;

        /// <summary>
        /// Set by DataAnalysis and read by ClearNow and CreateSchedule, which refuse to act until
        /// an analysis has been started on this form instance; nothing in this class sets it back
        /// to false.
        /// </summary>
        protected bool IsAnalyed;

        public override void PreOpenForm(PreOpenFormEventArgs e)
        {
            // The view-only operation check runs with the opening context after the base handling,
            // before the form is shown.
            base.PreOpenForm(e);

            MFGLicenseVerifier.CheckViewOnlyOperation(e.Context);
        }
        public override void BeforeUpdateValue(BeforeUpdateValueEventArgs e)
        {
            // Fires before an edited value is committed; the helpers reject an entry by setting
            // e.Cancel, and fields other than the two counts pass through untouched.
            base.BeforeUpdateValue(e);
            switch (e.Key)
            {
                case "FReserveCalCount"://保留运算次数
                    {
                        ReserveCalCountUpdate(e);
                        break;
                    }
                case "FPerDeleteCalCount"://每次删除运算次数
                    {
                        PerDeleteCalCountUpdate(e);
                        break;
                    }
            }
        }

        /// <summary>
        /// 更新保留运算次数
        /// </summary>
        private void ReserveCalCountUpdate(BeforeUpdateValueEventArgs e)
        {
            // The proposed reserve is compared with the total stored in the model by the last
            // analysis; it is refused above the total or above 100, e.g. total 50 refuses 60, and
            // total 200 refuses 150 through the 100 cap.
            long reserveCalCount = Convert.ToInt64(e.Value);
            long allCalCount = MFGBillUtil.GetValue<long>(View.Model, "FAllCalCount");

            if (reserveCalCount > allCalCount || reserveCalCount > 100)
            {
                View.ShowMessage(ResManager.LoadKDString("保留运算次数不能大于总计运算次数，且须置于1至100之间", "015098000021687", SubSystemType.MFG));
                e.Cancel = true;
                // After cancelling, the field is redrawn so the view shows the model's unchanged
                // value instead of the rejected entry.
                View.UpdateView("FReserveCalCount");
            }
        }

        /// <summary>
        /// 更新每次删除运算次数
        /// </summary>
        private void PerDeleteCalCountUpdate(BeforeUpdateValueEventArgs e)
        {
            // Accepted range is 1 to total minus the currently committed reserve; with total 50
            // and reserve 20, values 1 through 30 pass and 0 or 31 is refused.
            long perDeleteCalCount = Convert.ToInt64(e.Value);
            long allCalCount = MFGBillUtil.GetValue<long>(View.Model, "FAllCalCount");
            long reserveCalCount = MFGBillUtil.GetValue<long>(View.Model, "FReserveCalCount");

            if (perDeleteCalCount > (allCalCount - reserveCalCount) || perDeleteCalCount < 1)
            {
                View.ShowMessage(ResManager.LoadKDString("每次删除运算次数不能大于总计运算次数减保留运算次数，且不能小于1", "015098000021688", SubSystemType.MFG));
                e.Cancel = true;
                View.UpdateView("FPerDeleteCalCount");
            }
        }

        public override void DataChanged(DataChangedEventArgs e)
        {
            // Runs after a value is committed, so only a reserve count that passed
            // BeforeUpdateValue reaches ReserveCalCountChanged, which derives the dependent fields
            // from it.
            base.DataChanged(e);
            switch (e.Field.Key)
            {
                case "FReserveCalCount"://保留运算次数
                    {
                        ReserveCalCountChanged(e);
                        break;
                    }
            }
        }

        /// <summary>
        /// 保留运算次数数值改变
        /// </summary>
        private void ReserveCalCountChanged(DataChangedEventArgs e)
        {
            // Every figure except the new reserve comes from fields written by the analysis
            // result, so the numbers only make sense after DataAnalysis has filled the model.
            long reserveCalCount = Convert.ToInt64(e.NewValue);//保留运算次数
            long allCalCount = MFGBillUtil.GetValue<long>(View.Model, "FAllCalCount");//总计运算次数
            long calDayCount = MFGBillUtil.GetValue<long>(View.Model, "FCalDayCount");//运算天数
            decimal allDataSpace = MFGBillUtil.GetValue<decimal>(View.Model, "FAllDataSpace");//全部运算数据量
            decimal perCountDataSpace = MFGBillUtil.GetValue<decimal>(View.Model, "FPerCountDataSpace");//平均每次运算数据量

            // Runs left over after keeping the reserve; with total 50 and reserve 20 this is 30.
            long deleteCalCount = allCalCount - reserveCalCount;//减少运算次数

            // Reserved volume is the average per-run volume times the kept runs, rounded to
            // Precision; 1.234 × 20 gives 24.68.
            decimal reserveDataSpace = MathUtil.Round(perCountDataSpace * reserveCalCount, Precision);//保留数据量
            View.Model.SetValue("FReserveDataSpace", reserveDataSpace);

            // Releasable volume is everything minus the reserved part; with a total of 100 and
            // 24.68 reserved this is 75.32.
            decimal gainDataSpace = allDataSpace - reserveDataSpace;//可释放数据量
            View.Model.SetValue("FGainDataSpace", gainDataSpace);

            // Number of delete rounds is a third of the calculation days, clamped to 1..30; 2 days
            // gives 0 and becomes 1, 45 gives 15, and 120 gives 40 and becomes 30.
            long minusDayCount = calDayCount / 3;
            minusDayCount = minusDayCount < 1 ? 1 : minusDayCount;
            minusDayCount = minusDayCount > 30 ? 30 : minusDayCount;

            // Casting to decimal before dividing keeps the fraction so Ceiling can round up; 30
            // deletable runs over 15 rounds gives 2, 31 gives 2.07 and so 3, and a reserve equal
            // to the total gives 0, which CreateSchedule then refuses.
            long perDeleteCalCount = (long)Math.Ceiling((decimal)deleteCalCount / minusDayCount);//每次清除运算次数
            View.Model.SetValue("FPerDeleteCalCount", perDeleteCalCount);
        }

        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);
            // Only the analysis toolbar item is handled here; cleanup items arrive as operations
            // through AfterDoOperation.
            switch (e.BarItemKey)
            {
                case "tbDataAnalysis":
                    {
                        DataAnalysis();
                        break;
                    }
            }
        }

        public override void ButtonClick(ButtonClickEventArgs e)
        {
            base.ButtonClick(e);
            // The key is upper-cased before matching, so the button key is compared without regard
            // to case.
            switch (e.Key.ToUpperInvariant())
            {
                case "FBTNCREATESCHEDULE":
                    {
                        // IsOnlyQueryUser returns false for a query-only user after showing the
                        // error; the click is then cancelled before any schedule form opens.
                        if (!IsOnlyQueryUser(ResManager.LoadKDString("调度清理","015098000016616", SubSystemType.MFG)))
                        {
                            e.Cancel = true;
                            return;
                        }
                        CreateSchedule();
                        break;
                    }
            }
        }

        /// <summary>
        /// MRP运算数据分析
        /// </summary>
        private void DataAnalysis()
        {
            // The proxy carries the context and an option holding the proxy's own TaskId and the
            // form's whole current DataObject; the server method is found by the
            // assembly-qualified class name and method name set below.
            TaskProxyItem taskProxy = new TaskProxyItem();
            List<object> parameters = new List<object>();
            OperateOption option = OperateOption.Create();
            option.SetVariableValue("TaskId", taskProxy.TaskId);
            option.SetVariableValue("MrpCalDataAnalysisData", View.Model.DataObject);
            parameters.Add(this.Context);
            parameters.Add(option);
            taskProxy.Parameters = parameters.ToArray();
            taskProxy.ClassName = "IxbeNo.MFG.PLN.App.Core.MRPCalDataAnalysis.MRPCalDataAnalysisService,IxbeNo.MFG.PLN.App.Core";
            taskProxy.MethodName = "MrpLogDataAnalysis";
            // When the task returns a DynamicObject it replaces the form's entire data object and
            // the view is redrawn; otherwise the fields stay as they were, and the completion
            // message is shown either way.
            FormUtils.ShowLoadingForm(this.View, taskProxy, null, true, delegate(IOperationResult action2)
            {
                var result = action2;
                if (result != null)
                {
                    if (result.FuncResult is DynamicObject)
                    {
                        View.Model.DataObject = result.FuncResult as DynamicObject;
                        View.UpdateView();
                    }
                }
                View.ShowMessage(ResManager.LoadKDString("MRP运算数据分析完成！", "015098000021689", SubSystemType.MFG));
            });

            // The flag is set right after the task is handed to the loading form, outside the
            // completion callback.
            IsAnalyed = true;
        }



        #region 清理

        public override void AfterDoOperation(AfterDoOperationEventArgs e)
        {
            base.AfterDoOperation(e);
            // Cleanup is chained to platform operations: ClearRelationData runs only when a result
            // exists, reports success and the operation number is not blank.
            if (ObjectUtils.IsNullOrEmpty(e.OperationResult) == false && e.OperationResult.IsSuccess == true
                    && ObjectUtils.IsNullOrEmptyOrWhiteSpace(e.Operation.Operation) == false)
            {
                ClearRelationData(e.Operation.Operation);
            }
        }
        protected virtual void ClearRelationData(string optNumber)
        {
            // The operation number is upper-cased before matching; numbers not listed fall to
            // default and do nothing, and since the method is virtual a derived form can replace
            // this dispatch.
            switch (optNumber.ToUpperInvariant())
            {
                case "CLEARNOW":
                    {
                        ClearNow();
                        break;
                    }
                case "CLEAROUTCTRLDATA":
                    {
                        ClearOutCtrlData();
                        break;
                    }
                case "CLEANALLDATA":
                    {
                        CleanAllData();
                        break;
                    }
                case "CLEAREXCEPTIONINFO":
                    {
                        ClearExceptionInfo();
                        break;
                    }
                case "CLEARBOMINTCHKINFO":
                    {
                        ClearBomIntChkInfo();
                        break;
                    }
                case "CLEARMTRLSUBSUGINFO":
                    {
                        ClearMtrlSubSugInfo();
                        break;
                    }
                case "CLEARMTRLDSINFO":
                    {
                        ClearMtrlDSInfo();
                        break;
                    }
                case "CLEARDELPLORECORD"://清理删除计划订单记录 
                    {
                        ClearDelPloRecord();
                        break;
                    }
                case "CLEARDELRORECORD"://清理删除组织间需求记录 
                    {
                        ClearDelRORecord();
                        break;
                    }
                default:
                    return;
            }
        }

        /// <summary>
        /// 立即清理按钮执行：清理指定运算次数数据
        /// </summary>
        private void ClearNow()
        {
            // Three guards run in order, namely analysis started, reserve above 0 and no MRP run
            // in progress; each shows its message and stops before any task is built.
            if (!IsAnalyed)//数据分析未执行,不允许执行本功能
            {
                View.ShowMessage(ResManager.LoadKDString("请先进行数据分析再执行本操作！", "015098000021690", SubSystemType.MFG));
                return;
            }
            int reserveCalCount = MFGBillUtil.GetValue<int>(View.Model, "FReserveCalCount");
            if (reserveCalCount <= 0)//保留运算次数未执行,不允许执行本功能
            {
                View.ShowMessage(ResManager.LoadKDString("保留运算次数须大于0", "015098000021691", SubSystemType.MFG));
                return;
            }
            //判断是否正在运算
            bool isMrpRunning = PLNCommonServiceHelper.IsMrpRunning(Context);
            if (isMrpRunning)
            {
                View.ShowErrMessage(ResManager.LoadKDString("正在计划运算，不允许执行本操作！", "015098000020955", SubSystemType.MFG));
                return;
            }

            TaskProxyItem taskProxy = new TaskProxyItem();
            List<object> parameters = new List<object>();
            OperateOption option = OperateOption.Create();
            option.SetVariableValue("TaskId", taskProxy.TaskId);
            // Only the reserve count goes to ClearMrpLogDataByReserve; the per-delete count is
            // used solely by the schedule path.
            option.SetVariableValue("ReserveCount", reserveCalCount);
            parameters.Add(this.Context);
            parameters.Add(option);
            taskProxy.Parameters = parameters.ToArray();
            taskProxy.ClassName = "IxbeNo.MFG.PLN.App.Core.MRPCalDataAnalysis.MRPCalDataAnalysisService,IxbeNo.MFG.PLN.App.Core";
            taskProxy.MethodName = "ClearMrpLogDataByReserve";
            // Same completion handling as DataAnalysis: a returned DynamicObject replaces the form
            // data and the view is redrawn, and the finish message appears regardless.
            FormUtils.ShowLoadingForm(this.View, taskProxy, null, true, delegate(IOperationResult action2)
            {
                var result = action2;
                if (result != null)
                {
                    if (result.FuncResult is DynamicObject)
                    {
                        View.Model.DataObject = result.FuncResult as DynamicObject;
                        View.UpdateView();
                    }
                }
                View.ShowMessage(ResManager.LoadKDString("除保留数据外，其余MRP运算数据清理完成！", "015098000021692", SubSystemType.MFG));
            });

        }

        /// <summary>
        /// 生成调度按钮执行：打开计划参数设置表单
        /// </summary>
        private void CreateSchedule()
        {
            if (!IsAnalyed)//数据分析未执行,不允许执行本功能
            {
                View.ShowMessage(ResManager.LoadKDString("请先进行数据分析再执行本操作！", "015098000021690", SubSystemType.MFG));
                return;
            }
            int reserveCalCount = MFGBillUtil.GetValue<int>(View.Model, "FReserveCalCount");//保留计算次数
            int perDeleteCalCount = MFGBillUtil.GetValue<int>(View.Model, "FPerDeleteCalCount");//每次清除运算次数
            // Both counts must be positive; a reserve equal to the total yields a derived
            // per-delete count of 0, which stops here.
            if (reserveCalCount <= 0 || perDeleteCalCount <= 0)//计算次数未执行,不允许执行本功能
            {
                View.ShowMessage(ResManager.LoadKDString("保留运算次数和每次删除运算次数须大于0", "015098000021693", SubSystemType.MFG));
                return;
            }
            // Opens the schedule-parameter form as a child of this page; the counts travel as
            // strings in CustomParams next to the assembly-qualified class name of the
            // batch-delete schedule.
            DynamicFormShowParameter jsfs = new DynamicFormShowParameter();
            jsfs.FormId = "MFG_PLNScheduleParam";

            jsfs.ParentPageId = this.View.PageId;
            jsfs.CustomParams.Add("MFG_ScheduleParams_Name", ResManager.LoadKDString("计划运算日志数据清理", "015098000025379", SubSystemType.MFG));
            jsfs.CustomParams.Add("MFG_ScheduleParams_Description", string.Empty);
            jsfs.CustomParams.Add("MFG_ScheduleParams_PluginClass", "IxbeNo.MFG.PLN.App.Core.BacksageSchedule.MrpLogBatchDelSchedule,IxbeNo.MFG.PLN.App.Core");
            jsfs.CustomParams.Add("MFG_ScheduleParams_ReserveCount", reserveCalCount.ToString());//参数1：保留计算次数
            jsfs.CustomParams.Add("MFG_ScheduleParams_EveryTimeDelCount", perDeleteCalCount.ToString());//参数2：每次清除运算次数

            this.View.ShowForm(jsfs);
        }

        /// <summary>
        /// 清理计划运算残存数据
        /// </summary>
        private void ClearOutCtrlData()
        {
            //判断是否正在运算
            bool isMrpRunning = PLNCommonServiceHelper.IsMrpRunning(Context);
            // After the running check, one Yes/No prompt guards the call; on Yes the task receives
            // only the context and its TaskId, and its completion callback is empty, so this
            // form's data is not refreshed afterwards.
            if (isMrpRunning)
            {
                View.ShowErrMessage(ResManager.LoadKDString("正在计划运算，不允许执行本操作！", "015098000020955", SubSystemType.MFG));
                return;
            }
            View.ShowMessage(ResManager.LoadKDString("本操作可能消耗较大数据库资源，请在较空闲时间操作。请确认是否清理计划运算残存数据？"
                    , "015098000038116", SubSystemType.MFG), MessageBoxOptions.YesNo, delegate(MessageBoxResult result)
                    {
                        if (result == MessageBoxResult.Yes)
                        {
                            TaskProxyItem taskProxy = new TaskProxyItem();
                            List<object> parameters = new List<object>();
                            OperateOption option = OperateOption.Create();
                            option.SetVariableValue("TaskId", taskProxy.TaskId);
                            parameters.Add(this.Context);
                            parameters.Add(option);
                            taskProxy.Parameters = parameters.ToArray();
                            taskProxy.ClassName = "IxbeNo.MFG.PLN.App.Core.MrpLogService,IxbeNo.MFG.PLN.App.Core";
                            taskProxy.MethodName = "ClearOutCtrlData";
                            FormUtils.ShowLoadingForm(this.View, taskProxy, null, false, delegate(IOperationResult action)
                            {
                            });
                        }
                    });
        }

        /// <summary>
        /// 清理计划运算全部数据
        /// </summary>
        private void CleanAllData()
        {
            //判断是否正在运算
            bool isMrpRunning = PLNCommonServiceHelper.IsMrpRunning(Context);
            // Two Yes/No prompts in a row must both be answered Yes; a No at either step ends
            // silently without calling the service.
            if (isMrpRunning)
            {
                View.ShowErrMessage(ResManager.LoadKDString("正在计划运算，不允许执行本操作！", "015098000020955", SubSystemType.MFG));
                return;
            }

            View.ShowMessage(ResManager.LoadKDString("将清除现存所有的计划运算日志及后台数据，请谨慎执行！请确认是否执行？", "015098000021694", SubSystemType.MFG), MessageBoxOptions.YesNo
                , delegate(MessageBoxResult result)
                {
                    if (result == MessageBoxResult.Yes)
                    {
                        View.ShowMessage(ResManager.LoadKDString("请再次确认是否立即执行：清除现存所有的计划运算日志及后台数据？", "015098000021695", SubSystemType.MFG),
                                MessageBoxOptions.YesNo, oResult =>
                                {
                                    if (oResult == MessageBoxResult.Yes)
                                    {
                                        // The service helper is called directly rather than
                                        // through a loading form, and the success message is shown
                                        // as soon as the call returns.
                                        MRPCalDataAnalysisServiceHelper.CleanAllMrpLogData(this.Context);
                                        View.ShowMessage(ResManager.LoadKDString("执行成功！", "015098000021696", SubSystemType.MFG));
                                    }
                                }
                                , "", MessageBoxType.Notice);
                    }
                }
                , "", MessageBoxType.Notice);
        }

        /// <summary>
        /// Each single-topic clear puts a localized topic name into the GetSingleClearMsg prompt,
        /// asks once and on Yes calls the matching service-helper method directly; this path has no
        /// running-MRP check.
        /// </summary>
        private void ClearExceptionInfo()
        {
            string menuText = ResManager.LoadKDString("例外信息", "015098000021369", SubSystemType.MFG);
            string s1 = GetSingleClearMsg(menuText);
            View.ShowMessage(s1, MessageBoxOptions.YesNo, oResult =>
            {
                if (oResult == MessageBoxResult.Yes)
                {
                    MRPCalDataAnalysisServiceHelper.ClearExceptionInfo(this.Context);//执行具体清理动作
                    View.ShowMessage(ResManager.LoadKDString("执行成功！", "015098000021696", SubSystemType.MFG));
                }
            }
                , "", MessageBoxType.Notice);
        }

        /// <summary>
        /// Same single-confirmation pattern, for the BOM integrity-check records.
        /// </summary>
        private void ClearBomIntChkInfo()
        {
            string menuText = ResManager.LoadKDString("BOM完整性检查信息", "015098000021370", SubSystemType.MFG);
            string s1 = GetSingleClearMsg(menuText);
            View.ShowMessage(s1, MessageBoxOptions.YesNo, oResult =>
            {
                if (oResult == MessageBoxResult.Yes)
                {
                    MRPCalDataAnalysisServiceHelper.ClearBomIntChkInfo(this.Context);//执行具体清理动作
                    View.ShowMessage(ResManager.LoadKDString("执行成功！", "015098000021696", SubSystemType.MFG));
                }
            }
                , "", MessageBoxType.Notice);
        }


        /// <summary>
        /// Same single-confirmation pattern, for the material substitution suggestion records.
        /// </summary>
        private void ClearMtrlSubSugInfo()
        {
            string menuText = ResManager.LoadKDString("物料替代建议表信息", "015098000021371", SubSystemType.MFG);
            string s1 = GetSingleClearMsg(menuText);
            View.ShowMessage(s1, MessageBoxOptions.YesNo, oResult =>
            {
                if (oResult == MessageBoxResult.Yes)
                {
                    MRPCalDataAnalysisServiceHelper.ClearMtrlSubSugInfo(this.Context);//执行具体清理动作
                    View.ShowMessage(ResManager.LoadKDString("执行成功！", "015098000021696", SubSystemType.MFG));
                }
            }
                , "", MessageBoxType.Notice);
        }

        /// <summary>
        /// Same single-confirmation pattern, for the material supply-demand records.
        /// </summary>
        private void ClearMtrlDSInfo()
        {
            string menuText = ResManager.LoadKDString("物料供需表信息", "015098000021372", SubSystemType.MFG);
            string s1 = GetSingleClearMsg(menuText);
            View.ShowMessage(s1, MessageBoxOptions.YesNo, oResult =>
            {
                if (oResult == MessageBoxResult.Yes)
                {
                    MRPCalDataAnalysisServiceHelper.ClearMtrlDSInfo(this.Context);//执行具体清理动作
                    View.ShowMessage(ResManager.LoadKDString("执行成功！", "015098000021696", SubSystemType.MFG));
                }
            }
                , "", MessageBoxType.Notice);
        }

        /// <summary>
        /// 清理删除计划订单记录
        /// </summary>
        private void ClearDelPloRecord()
        {
            // Same single-confirmation pattern, for the records of planned orders deleted by MRP.
            string menuText = ResManager.LoadKDString("MRP删除计划订单记录", "0151515153522000028407", SubSystemType.MFG);
            string clearMsg = GetSingleClearMsg(menuText);
            View.ShowMessage(clearMsg, MessageBoxOptions.YesNo, oResult =>
            {
                if (oResult == MessageBoxResult.Yes)
                {
                    MRPCalDataAnalysisServiceHelper.ClearDelPloRecord(this.Context);//执行具体清理动作
                    View.ShowMessage(ResManager.LoadKDString("执行成功！", "015098000021696", SubSystemType.MFG));
                }
            }
                , "", MessageBoxType.Notice);
        }

        /// <summary>
        /// 清理删除组织间需求记录
        /// </summary>
        private void ClearDelRORecord()
        {
            // Same single-confirmation pattern, for the records of inter-organization demands
            // deleted by MRP.
            string menuText = ResManager.LoadKDString("MRP删除组织间需求记录", "0151515153522000028475", SubSystemType.MFG);
            string clearMsg = GetSingleClearMsg(menuText);
            View.ShowMessage(clearMsg, MessageBoxOptions.YesNo, oResult =>
            {
                if (oResult == MessageBoxResult.Yes)
                {
                    MRPCalDataAnalysisServiceHelper.ClearDelRORecord(this.Context);//执行具体清理动作
                    View.ShowMessage(ResManager.LoadKDString("执行成功！", "015098000021696", SubSystemType.MFG));
                }
            }
                , "", MessageBoxType.Notice);
        }
        #endregion

        #region 有权限仅查询用户校验

        /// <summary>
        /// 获取单个清理的二次询问信息
        /// </summary>
        /// <param name="menuText"></param>
        /// <returns></returns>
        private string GetSingleClearMsg(string menuText)
        {
            // The localized template's {0} is filled with the topic name, giving one shared prompt
            // text for every single-topic clear.
            return string.Format(ResManager.LoadKDString("本操作将清理MRP运算累积{0}，不影响现有MRP运算结果。请确认是否执行？", "015098000021373", SubSystemType.MFG), menuText);
        }

        /// <summary>
        /// 有权限仅查询用户校验
        /// </summary>
        /// <returns>true:非仅查询用户；false：仅查询用户</returns>
        private bool IsOnlyQueryUser(string oprationName)
        {
            // Returns true when the user may go on; a query-only user gets an error naming the
            // user and the operation, and false is returned.
            if (MFGCommonUtil.IsOnlyQueryUser(this.Context))
            {
                this.View.ShowErrMessage(string.Format(ResManager.LoadKDString("用户“{0}”为仅查询许可用户，不能执行 “{1}” 操作，请联系系统管理员！"
                    , "015098000016619", SubSystemType.MFG), base.Context.UserName, oprationName));
                return false;
            }

            return true;
        }

        #endregion
    }
}
