/*
 * Runs a three-step wizard for multi-organisation forecast write-off. Step 1 takes a scheme, a
 * date window and optional customer, forecast and sales-order filters. Step 2 shows the bills in
 * scope in two grids, where quantities can be split. Step 3 embeds the result list. Scope loading,
 * write-off and direct write-off run on a background worker and only leave results or error text
 * in fields, which OnQueryProgressValue polls to update the view. Button clicks and step changes
 * go through case-insensitive handler tables filled in OnInitialize, and a side panel loads, edits
 * and saves a scheduled task carrying the scheme id and write-off parameters.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.BusinessFlow;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args.WizardForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.DynamicForm.PlugIn.WizardForm;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.JSON;
using Kingdee.BOS.KDThread;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.BD.ServiceHelper;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.PLN.ParamOption;
using IxbeNo.Core.MFG.PLN.WriteOff;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.BusinessCommon;
using static IxbeNo.MFG.Common.BusinessEntity.PLN.MultiWriteOffWizardView;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.PLN;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm.WizardForm
{
    /// <summary>
    /// 多组织预测冲销向导表单插件
    /// </summary>
    [Description("多组织预测冲销向导表单插件")]
    public class MultiOrgWriteOffWizardPlugIn : AbstractWizardFormPlugIn
    {
        #region Data members
        /// <summary>
        /// 冲销单数据集合。
        /// </summary>
        public DynamicObjectCollection writeOffDatas;
        /// <summary>
        /// 预测单汇总界面数据。
        /// </summary>
        public DynamicObjectCollection detailFoDataEntities;
        /// <summary>
        /// 源单汇总界面数据。
        /// </summary>
        public DynamicObjectCollection detailSrcDataEntities;
        /// <summary>
        /// Set just before a background task is queued. While it is true, OnQueryProgressValue
        /// checks the error flag and the result fields on every poll. It is cleared when scope
        /// loading finishes, when a write-off result reports failure, and when the user goes back
        /// to step 1.
        /// </summary>
        private bool _isRunProgress;
        /// <summary>
        /// Set only by ShowWriteOffResult when results arrive while step 1 is still current, which
        /// is the direct path. GetBillScope then returns at once, so the forced pass through step 2
        /// starts no scope query. It is reset on going back to step 1.
        /// </summary>
        private bool _isDirectWriteOff;
        /// <summary>
        /// Set by a worker method or by a queue callback when an exception escapes.
        /// OnQueryProgressValue then stops at its error branch on every poll, and only going back
        /// to step 1 clears it.
        /// </summary>
        private bool _catchThreadException;
        /// <summary>
        /// 冲销范围处理结果
        /// </summary>
        IOperationResult _BillScopeResult;
        /// <summary>
        /// 冲销结果
        /// </summary>
        IOperationResult _WriteOffResult;
        List<EntityResult> _lstResultData = new List<EntityResult>();
        /// <summary>
        /// 单据点击执行冲销
        /// </summary>
        bool clickedWriteOffBtn = false;

        /// <summary>
        /// Error text built on the worker thread as the innermost message (or the generic resource
        /// text), then a tab-newline, then the outer message. OnQueryProgressValue shows it once
        /// and empties it, so later polls do not show it again.
        /// </summary>
        private string _errThrowMessage = string.Empty;

        /// <summary>
        /// Handlers that run when a step is left, keyed '&lt;container key of the old
        /// step&gt;_&lt;direction&gt;'. WizardStepChanging builds its lookup key in the same
        /// format, and the comparer ignores case.
        /// </summary>
        private ConcurrentDictionary<string, Action<WizardStepChangingEventArgs>> _stepChangingEventHandler = new ConcurrentDictionary<string, Action<WizardStepChangingEventArgs>>(new IgnoreCaseStringComparer());
        /// <summary>
        /// Handlers that run when a step is entered, keyed '&lt;container key of the new
        /// step&gt;_&lt;direction&gt;' and looked up in WizardStepChanged.
        /// </summary>
        private ConcurrentDictionary<string, Action<WizardStepChangedEventArgs>> _stepChangedEventHandler = new ConcurrentDictionary<string, Action<WizardStepChangedEventArgs>>(new IgnoreCaseStringComparer());
        /// <summary>
        /// Button handlers keyed by the control key, ignoring case. ButtonClick calls the matching
        /// handler after the base call and the view-only check.
        /// </summary>
        private ConcurrentDictionary<string, Action<ButtonClickEventArgs>> _buttonClickEventHandlers = new ConcurrentDictionary<string, Action<ButtonClickEventArgs>>(new IgnoreCaseStringComparer());

        #region 高级业务规则
        /// <summary>
        /// OnInitialize replaces this with the server date, time cut off. EndDateUpdate derives the
        /// default end, start and unshipped dates from it.
        /// </summary>
        DateTime sysDateTime = DateTime.Now;
        /// <summary>
        /// Page id of the result list embedded in step 3. Each new entry into step 3 uses it to
        /// close the previous list before a new one opens.
        /// </summary>
        string listPageId = string.Empty;
        /// <summary>
        /// Schedule record edited in the side panel. LoadExistsScheduleData sets it when a task for
        /// the current scheme exists and clears it otherwise. ButtonClick_FCreateSchedule creates
        /// it when it is still empty, so a loaded record is updated rather than duplicated.
        /// </summary>
        DynamicObject ScheduleData { get; set; }

        #endregion 高级业务规则
        #endregion Data members

        #region Business functions

        #region Wizard Button Click Event
        /// <summary>
        /// 向导【下一步】
        /// </summary>
        /// <param name="e"></param>
        protected void ButtonClick_FNext(ButtonClickEventArgs e)
        {
        }

        /// <summary>
        /// 向导【直接冲销】
        /// </summary>
        /// <param name="e"></param>
        protected void ButtonClick_FBtnDireCalc(ButtonClickEventArgs e)
        {
            //20170707:添加进度条显示状态
            if (MFGCommonUtil.IsOnlyQueryUser(this.Context))
            {
                // A query-only licence blocks the direct run before any input is checked, and the
                // click is cancelled.
                this.View.ShowErrMessage(string.Format(ResManager.LoadKDString("用户“{0}”为仅查询许可用户，不能执行 “直接冲销” 操作，请联系系统管理员！", "015098000016627", SubSystemType.MFG, new object[] { })
                    , this.Context.UserName)); e.Cancel = true; return;
            }

            // Validate requires a scheme and a start date not after the end date. On failure the
            // click is cancelled and nothing is queued.
            if (!Validate())
            {
                e.Cancel = true;
                return;
            }

            // Both buttons are disabled so the direct run cannot be started twice or mixed with
            // the step-by-step path. On success, OnQueryProgressValue hides FBtnDiretCalc and
            // shows FNext again.
            this.View.GetControl<Button>("FBtnDiretCalc").Enabled = false;
            this.View.GetControl<Button>("FNext").Enabled = false;
            this.View.GetControl<Panel>("FPanelBar").Visible = true;
            ((IDynamicFormView)this.View).GetControl<ProgressBar>("FProgressBar").Start(1);
            //更新并记录上次选择的方案ID
            WriteOffSchemeServiceHelper.SaveDefaultSchemeId(Context, View.Model.GetValue<long>("FWriteOffScheme", -1));
            // Set before queuing so the very first poll already watches _WriteOffResult and
            // _catchThreadException.
            _isRunProgress = true;
            // RunDireWriteOff runs on a worker thread. The completion callback only sees
            // exceptions that escape it, because the service call has its own try. Exceptions from
            // building the filter option, such as a non-numeric entry id, reach the callback
            // instead.
            MainWorker.QuequeTask(((IDynamicFormView)this.View).Context
                , new Action(this.RunDireWriteOff), delegate(AsynResult result)
                {
                    if (!result.Success)
                    {
                        // The flag and the message are the only way this callback reports to the
                        // UI. Nothing is shown from here. OnQueryProgressValue displays them on
                        // its next poll.
                        this._catchThreadException = true;
                        //捕获异常，设置冲销出错标记
                        if (result.Exception != null)
                        {
                            string strErrMessage = ResManager.LoadKDString("计算出现错误,请查看日志...", "015098000002952", SubSystemType.MFG);
                            // The innermost message is used only when the exception is wrapped
                            // twice; otherwise the generic text stays. For example, an outer
                            // exception wrapping one that wraps an exception with message 'X'
                            // yields 'X', a tab-newline, and then the outer message.
                            if (result.Exception.InnerException != null && result.Exception.InnerException.InnerException != null)
                            {
                                strErrMessage = result.Exception.InnerException.InnerException.Message;
                            }
                            this._errThrowMessage = string.Format("{0}{1}{2}", strErrMessage, "\t\n", result.Exception.Message);
                        }
                    }
                });
        }
        /// <summary>
        /// 向导【确认冲销】
        /// </summary>
        /// <param name="e"></param>
        protected void ButtonClick_FDoWriteOff(ButtonClickEventArgs e)
        {
            // Guards against repeated clicks. The flag is set before the check and reset only when
            // the quantity check fails, so after a run has been queued further clicks return here.
            if (clickedWriteOffBtn)
            {
                //如果用户先后单击了多次执行按钮，则屏蔽第2次的执行操作
                return;
            }
            clickedWriteOffBtn = true;
            // The split check must pass before RunWriteOff copies the edited grid values into
            // writeOffDatas. It compares each split group's total against the original quantity.
            List<string> lstWriteOffMessage = QtyCheckBeforeUpdateValue();
            //检查单据数量冲销前后是否相同
            
            if (lstWriteOffMessage != null && lstWriteOffMessage.Count > 0)
            {
                // Every row of a failing split group produces the same bill/sequence message, so
                // Distinct collapses them. With more than five distinct messages, only the first
                // five are shown, followed by an ellipsis line.
                if (lstWriteOffMessage.Distinct().ToArray().Count() > 5)
                {
                    this.View.ShowErrMessage(string.Join("\r\n", lstWriteOffMessage.Distinct().ToArray().Take(5)) + "\r\n......");
                }
                else
                {
                    this.View.ShowErrMessage(string.Join("\r\n", lstWriteOffMessage.Distinct().ToArray()));
                }
                
                // Reset so the user can correct the quantities and click again. The buttons were
                // not touched yet.
                clickedWriteOffBtn = false;
                return;
            }
            // Previous is disabled as well: going back to step 1 clears the grid collections that
            // RunWriteOff reads while it runs.
            this.View.GetControl<Button>("FDoWriteOff").Enabled = false;
            this.View.GetControl<Button>("FPrevious").Enabled = false;
            this.View.GetControl<Panel>("FPanelBar").Visible = true;
            ((IDynamicFormView)this.View).GetControl<ProgressBar>("FProgressBar").Start(1);
            //更新并记录上次选择的方案ID
            WriteOffSchemeServiceHelper.SaveDefaultSchemeId(Context, View.Model.GetValue<long>("FWriteOffScheme", -1));
            _isRunProgress = true;
            // RunWriteOff maps the grid edits onto writeOffDatas and submits them. The result
            // reaches the UI through _WriteOffResult, which OnQueryProgressValue polls.
            MainWorker.QuequeTask(((IDynamicFormView)this.View).Context
                , new Action(this.RunWriteOff), delegate(AsynResult result)
            {
                if (!result.Success)
                {
                    this._catchThreadException = true;
                    //捕获异常，设置冲销出错标记
                    if (result.Exception != null)
                    {
                        string strErrMessage = ResManager.LoadKDString("计算出现错误,请查看日志...", "015098000002952", SubSystemType.MFG);
                        if (result.Exception.InnerException != null && result.Exception.InnerException.InnerException != null)
                        {
                            strErrMessage = result.Exception.InnerException.InnerException.Message;
                        }
                        this._errThrowMessage = string.Format("{0}{1}{2}", strErrMessage, "\t\n", result.Exception.Message);
                    }
                }
            });
        }
        /// <summary>
        /// 向导【查看结果】
        /// </summary>
        /// <param name="e"></param>
        protected void ButtonClick_FShowResult(ButtonClickEventArgs e)
        {
        }

        /// <summary>
        /// 显示冲销结果
        /// </summary>
        protected void ShowWriteOffResult()
        {
            // When results arrive while step 1 is current (the direct path), two programmatic
            // FNext clicks pass through step 2 into step 3. _isDirectWriteOff makes the arrival at
            // step 2 skip the scope query. From step 2, one click reaches step 3, where
            // StepChanging_FPanelStep2To3 opens the result list.
            if (this.View.CurrentWizardStep.ContainerKey == "FPanelStep1")
            {
                _isDirectWriteOff = true;
                (this.View as IDynamicFormViewService).ButtonClick("FNext", "");
                (this.View as IDynamicFormViewService).ButtonClick("FNext", "");
            }
            else
            {
                (this.View as IDynamicFormViewService).ButtonClick("FNext", "");
            }
        }

        /// <summary>
        /// 执行冲销,由View端提示调用
        /// </summary>
        private void RunWriteOff()
        {
            #region 收集界面选择信息
            // Source grid rows keyed by 'Key', which FillSrcEntity copied from the write-off
            // record's Id. Dictionary.Add throws if two rows carry the same key.
            Dictionary<string, DynamicObject> srcDict = new Dictionary<string, DynamicObject>();

            foreach (DynamicObject dataEntity in detailSrcDataEntities)
            {
                string id = dataEntity.GetDynamicObjectItemValue("Key", (string)null);
                srcDict.Add(id, dataEntity);
            }
            // Forecast grid rows keyed by 'Key1', filled the same way by FillFoEntity, so the two
            // lookups never share a key source.
            Dictionary<string, DynamicObject> foDict = new Dictionary<string, DynamicObject>();
            foreach (DynamicObject dataEntity in detailFoDataEntities)
            {
                string id = dataEntity.GetDynamicObjectItemValue("Key1", (string)null);
                foDict.Add(id, dataEntity);
            }
            //根据界面值刷新冲销数据需要数据
            DynamicObject srcObject;
            DynamicObject foObject;
            // Each write-off record takes its selection flag and quantities from its grid row,
            // trying the source grid before the forecast grid. Records without a grid row, such as
            // forecasts FillFoEntity left out, keep the values they were loaded with.
            foreach (DynamicObject dataEntity in writeOffDatas)
            {
                string id = dataEntity.GetDynamicObjectItemValue("Id", (string)null);
                if (srcDict.TryGetValue(id, out srcObject))
                {//源单记录
                    dataEntity.SetDynamicObjectItemValue("IsSelect", srcObject.GetDynamicObjectItemValue("IsSelect", 0m));
                    dataEntity.SetDynamicObjectItemValue("Qty", srcObject.GetDynamicObjectItemValue("Qty", 0m));
                    dataEntity.SetDynamicObjectItemValue("BaseQty", srcObject.GetDynamicObjectItemValue("BaseQty", 0m));
                }
                else if (foDict.TryGetValue(id, out foObject))
                {
                    // Forecast grid columns carry an Fo prefix (IsSelectFo, FoQty, FoBaseQty).
                    // They are mapped back onto the common IsSelect, Qty and BaseQty names of the
                    // write-off record.
                    dataEntity.SetDynamicObjectItemValue("IsSelect", foObject.GetDynamicObjectItemValue("IsSelectFo", 0m));
                    dataEntity.SetDynamicObjectItemValue("Qty", foObject.GetDynamicObjectItemValue("FoQty", 0m));
                    dataEntity.SetDynamicObjectItemValue("BaseQty", foObject.GetDynamicObjectItemValue("FoBaseQty", 0m));
                }
            }
            #endregion

            //获取冲销方案
            var writeOffScheme = this.View.Model.GetValue<DynamicObject>("FWriteOffScheme", -1);
            // Service exceptions are caught here, so the queue callback reports success. Only
            // _catchThreadException and _errThrowMessage tell OnQueryProgressValue that the run
            // failed.
            try
            {
                // OnQueryProgressValue reads this result and tells success from failure by
                // IsSuccess.
                this._WriteOffResult = NewWriteOffServiceHelper.DoWriteOff(this.Context, writeOffScheme, writeOffDatas);
            }
            catch (Exception ex)
            {
                //线程异常时，捕获异常
                this._catchThreadException = true;
                string strErrMessage = ResManager.LoadKDString("计算出现错误,请查看日志...", "015098000002952", SubSystemType.MFG);
                if (ex.InnerException != null && ex.InnerException.InnerException != null)
                {
                    strErrMessage = ex.InnerException.InnerException.Message;
                }
                this._errThrowMessage = string.Format("{0}{1}{2}", strErrMessage, "\t\n", ex.Message);
            }
        }

        /// <summary>
        /// Direct path: the preview grids are skipped and the service selects and writes off the
        /// bills in one call. It uses the same step-1 fields and filter option that GetBillScope
        /// builds.
        /// </summary>
        private void RunDireWriteOff()
        {
            //获取冲销方案
            var writeOffScheme = this.View.Model.GetValue<DynamicObject>("FWriteOffScheme", -1);
            //冲销开始日期
            DateTime startDate = this.View.Model.GetValue<DateTime>("FStartDay", -1);
            //冲销结束日期
            DateTime endDate = this.View.Model.GetValue<DateTime>("FEndDay", -1);
            //是否自动拆分
            bool isAutoSplit = this.View.Model.GetValue<bool>("FAutoSplit", -1);
            // 取预测未出货
            DateTime dateUnshippedOnly = this.View.Model.GetValue<DateTime>("FDateUnshippedOnly", -1);
            // Entry id filters are ';'-joined strings written by ShowBill, for example '101;102'.
            // They are empty until bills are picked, or after the bill number box is cleared.
            string filterFoEntryIds = this.View.Model.GetValue<string>("FFilterFoEntryIds", -1);
            string filterSoEntryIds = this.View.Model.GetValue<string>("FFilterSoEntryIds", -1);
            //设置预测冲销参数
            WriteOffFilterOption option = new WriteOffFilterOption();

            // Each selected customer row contributes its MsterID value to the option. With no
            // customers selected the option's customer list stays unset.
            if (!ListUtils.IsEmpty(this.View.Model.GetValue<DynamicObjectCollection>("FCustomerIds", -1)))
            {
                List<long> customerIds = this.View.Model.GetValue<DynamicObjectCollection>("FCustomerIds", -1).GetDynamicObjectColumnValues<DynamicObject>("CustomerIds")
                    .Select(o => o.GetDynamicValue("MsterID", 0L)).ToList();
                option.CustomerIds = customerIds;
            }

            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(filterFoEntryIds))
            {
                // '101;102' becomes the list [101, 102]. Convert.ToInt64 throws on a part that is
                // not a number, and this happens before the try below.
                List<string> foEntryIds = filterFoEntryIds.Split(';').ToList();
                option.FoEntryids = foEntryIds.Select(i => Convert.ToInt64(i)).ToList();
            }
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(filterSoEntryIds))
            {
                List<string> soEntryIds = filterSoEntryIds.Split(';').ToList();
                option.SoEntryids = soEntryIds.Select(i => Convert.ToInt64(i)).ToList();
            }
            try
            {
                this._WriteOffResult = NewWriteOffServiceHelper.AutoWriteOff(this.Context, writeOffScheme, startDate, endDate, isAutoSplit, dateUnshippedOnly, option);
            }
            catch (Exception ex)
            {
                //线程异常时，捕获异常
                this._catchThreadException = true;
                string strErrMessage = ResManager.LoadKDString("计算出现错误,请查看日志...", "015098000002952", SubSystemType.MFG);
                if (ex.InnerException != null && ex.InnerException.InnerException != null)
                {
                    strErrMessage = ex.InnerException.InnerException.Message;
                }
                this._errThrowMessage = string.Format("{0}{1}{2}", strErrMessage, "\t\n", ex.Message);
                // Logs the innermost available exception with the context. Of the three worker
                // methods, only this one writes to the log.
                LoggerWithContext.Error(this.Context, "PLN", strErrMessage, ex.InnerException?.InnerException ?? ex);
            }
        }

        //修改值前，先把单据数量与 相应的汇总数量比较。 单据数量应该等于 相应数量之和。
        private List<string> QtyCheckBeforeUpdateValue()
        {
            List<string> lstErrors = new List<string>();
            StringBuilder strBillNo = new StringBuilder();
            string mes;
            #region 预测检查
            if (!ListUtils.IsEmpty(detailSrcDataEntities))
            {
                // Rows split from one source entry share Id and EntryId, so grouping by
                // 'Id_EntryId' collects every part of an entry. For example, entry 5/9 split into
                // rows with BaseQty 30 and 70 forms group '5_9', with a sum of 100.
                Dictionary<string, IGrouping<string, DynamicObject>> dynamicDict = detailSrcDataEntities.GroupBy(p => string.Format("{0}_{1}", p.GetDynamicObjectItemValue("Id", 0L), p.GetDynamicObjectItemValue("EntryId", 0L)))
                        .ToDictionary(d => d.Key, d => d);
                //来源单据检查
                foreach (DynamicObject dataEntity in detailSrcDataEntities)
                {
                    long Id = dataEntity.GetDynamicObjectItemValue("Id", 0L);
                    long EntryId = dataEntity.GetDynamicObjectItemValue("EntryId", 0L);
                    decimal BaseQty = 0;
                    string key = string.Format("{0}_{1}", Id, EntryId);
                    IGrouping<string, DynamicObject> row = null;
                    if (dynamicDict.TryGetValue(key, out row))
                    {
                        BaseQty = row.Sum(p => p.GetDynamicObjectItemValue("BaseQty", 0m));
                    }
                    // Each row compares its group's sum with its own BaseOriQty. With BaseOriQty
                    // 100, parts of 30 and 70 pass. Raising 30 to 60 makes the sum 130, and each
                    // row of the group adds a message.
                    if (BaseQty.CompareTo(dataEntity.GetDynamicObjectItemValue("BaseOriQty", 0m)) != 0)
                    {
                        mes = ResManager.LoadKDString("来源单据[{0}]拆分后数量之和不等于原数量；", "015098000012529", SubSystemType.MFG);                        
                        // The builder is reused across rows, so it is cleared before building each
                        // '<bill no>/<entry seq>' text.
                        strBillNo.Clear();
                        strBillNo.Append(dataEntity.GetDynamicObjectItemValue("No", (string)null)).Append("/").Append(dataEntity.GetDynamicObjectItemValue("EntrySeq", (string)null));
                        lstErrors.Add(string.Format(mes, strBillNo.ToString()));
                    }
                }
            }
            // Same check for forecast rows, grouped by FoId and FoEntryId and comparing FoBaseQty
            // sums with FoBaseOriQty.
            if (!ListUtils.IsEmpty(detailFoDataEntities))
            {
                //预测检查
                Dictionary<string, IGrouping<string, DynamicObject>> dynamicDict = detailFoDataEntities.GroupBy(p => string.Format("{0}_{1}", p.GetDynamicObjectItemValue("FoId", 0L), p.GetDynamicObjectItemValue("FoEntryId", 0L)))
                        .ToDictionary(d => d.Key, d => d);
                //预测检查
                foreach (DynamicObject dataEntity in detailFoDataEntities)
                {
                    long Id = dataEntity.GetDynamicObjectItemValue("FoId", 0L);
                    long EntryId = dataEntity.GetDynamicObjectItemValue("FoEntryId", 0L);
                    decimal BaseQty = 0;
                    string key = string.Format("{0}_{1}", Id, EntryId);
                    IGrouping<string, DynamicObject> row = null;
                    if (dynamicDict.TryGetValue(key, out row))
                    {
                        BaseQty = row.Sum(p => p.GetDynamicObjectItemValue("FoBaseQty", 0m));
                    }
                    if (BaseQty.CompareTo(dataEntity.GetDynamicObjectItemValue("FoBaseOriQty", 0m)) != 0)
                    {
                        mes = ResManager.LoadKDString("预测单[{0}]拆分后数量之和不等于原数量；", "015098000012530", SubSystemType.MFG);                       
                        strBillNo.Clear();
                        strBillNo.Append(dataEntity.GetDynamicObjectItemValue("FoNo", (string)null)).Append("/").Append(dataEntity.GetDynamicObjectItemValue("FoEntrySeq", (string)null));
                        lstErrors.Add(string.Format(mes, strBillNo.ToString()));
                    }
                }
            }
            // An empty list means every split group adds up. ButtonClick_FDoWriteOff proceeds only
            // in that case.
            return lstErrors;
            #endregion
        }

        #endregion

        #region 高级业务规则
        /// <summary>
        /// 向导【高级业务规则】
        /// </summary>
        /// <param name="e"></param>
        protected void ButtonClick_FAdvScheduleOpt(ButtonClickEventArgs e)
        {
            // Toggles the schedule panel. Its fields are refreshed only when it is being opened:
            // from a stored task when one matches the scheme, otherwise from the defaults of
            // SetFTaskMLValue.
            bool isVisible = this.View.GetControl<Panel>("FPanel_Schdule").Visible;
            this.View.GetControl<Panel>("FPanel_Schdule").Visible = !isVisible;

            if (!isVisible)
            {
                bool isExits = LoadExistsScheduleData();
                if (!isExits)
                {
                    SetFTaskMLValue();
                }
            }
        }

        /// <summary>
        /// 加载已经存在的调度任务
        /// 根据预测冲销方案ID进行检索。   
        /// </summary>
        protected bool LoadExistsScheduleData()
        {
            //清空显示数据
            SetFTaskMLValue();
            ScheduleData = null;
            long writeOffSchemeId = this.View.Model.GetValue<long>("FWriteOffScheme", -1);
            // With no scheme chosen, no task can match. ScheduleData is cleared above, so a
            // task found for an earlier scheme is not held.
            if (writeOffSchemeId <= 0)
            {
                return false;
            }

            // Schedule class string that marks tasks of this wizard. ButtonClick_FCreateSchedule
            // writes the same string into new records, which is how this lookup finds them again.
            string key = "IxbeNo.MFG.PLN.App.Core.BacksageSchedule.MultiOrgWriteOffSchedule,IxbeNo.MFG.PLN.App.Core";//对应的执行计划规则标识
            // Loads every schedule record with that class and FISSYSPRESET='1'. The loop below
            // then matches them against the current scheme.
            string filter = string.Format(" FSCHEDULECLASS='{0}' AND FISSYSPRESET='1' ", key);
            var formMetadata = MetaDataServiceHelper.Load(this.Context, "BOS_SCHEDULETYPE", true) as Kingdee.BOS.Core.Metadata.FormMetadata;
            DynamicObject[] schedules = BusinessDataServiceHelper.Load(this.View.Context, formMetadata.BusinessInfo.GetDynamicObjectType(),
                new QueryBuilderParemeter() { BusinessInfo = formMetadata.BusinessInfo, FilterClauseWihtKey = filter });
            if (ListUtils.IsEmpty(schedules))
            {
                return false;
            }

            DynamicObject my_schedule = null;

            //调度任务可能会存在非常多的情况，这样反序列化的效率会很低。
            foreach (DynamicObject schedule in schedules)
            {
                // A task's parameters sit as JSON in its first SCHEDULEINFO entry. Records whose
                // parameters are blank or parse to nothing are skipped.
                DynamicObject scheduleInfo = schedule.GetDynamicValue<DynamicObjectCollection>("SCHEDULEINFO", null).FirstOrDefault();
                string parameters = scheduleInfo.GetDynamicValue<string>("Parameters", null);
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(parameters)) { continue; }

                JSONObject paras = KDObjectConverter.DeserializeObject<JSONObject>(parameters);
                if (ObjectUtils.IsNullOrEmpty(paras)) { continue; }

                string key_schemeId = string.Empty;
                // ButtonClick_FCreateSchedule stored the scheme id as a number. Here it is read as
                // text and compared with the current id's string form. The first match wins and
                // ends the loop.
                if (paras.TryGetValue<string>("WriteOffSchemeId", string.Empty, out key_schemeId) && key_schemeId.Equals(writeOffSchemeId.ToString()))
                {
                    my_schedule = schedule;
                    break;
                }
            }

            if (ObjectUtils.IsNullOrEmpty(my_schedule))
            {
                //找不到对应的任务，则缺省按钮显示名称为“创建调度”
                return false;
            }
            // Only a matched task changes the button caption. SetFTaskMLValue, called at the start
            // of this method, puts the 'create' caption back otherwise.
            this.View.GetControl<Button>("FCreateSchedule").Text = "修改调度";
            LocaleValue name = my_schedule.GetDynamicValue<LocaleValue>("NAME", null);
            LocaleValue descp = my_schedule.GetDynamicValue<LocaleValue>("DESCRIPTION", null);
            this.View.Model.SetValue("FTaskNameML", name);
            this.View.Model.SetValue("FTaskDescriptionML", descp);

            // Interval, interval unit, first execution time and active window are copied into the
            // panel. If the record has no SCHEDULEINFO entry, these keep the defaults set at the
            // start, while name and description are still taken over.
            DynamicObject scheduleInfo1 = my_schedule.GetDynamicValue<DynamicObjectCollection>("SCHEDULEINFO", null).FirstOrDefault();
            if (scheduleInfo1 != null)
            {
                this.View.Model.SetValue("FExecuteInterval", scheduleInfo1.GetDynamicValue<long>("EXECUTEINTERVAL", 0));
                this.View.Model.SetValue("FExecuteIntervalUnit", scheduleInfo1.GetDynamicValue<string>("EXECUTEINTERVALUNIT", null));
                this.View.Model.SetValue("FExecuteDate", scheduleInfo1.GetDynamicValue<DateTime>("EXECUTETIME", default(DateTime)));
                this.View.Model.SetValue("FBeginTime", scheduleInfo1.GetDynamicValue<DateTime>("BEGINTIME", default(DateTime)));
                this.View.Model.SetValue("FEndTime", scheduleInfo1.GetDynamicValue<DateTime>("ENDTIME", default(DateTime)));
            }

            // Kept so a later save updates this record instead of creating a second task for the
            // same scheme.
            ScheduleData = my_schedule;
            return true;
        }

        /// <summary>
        /// 根据预测冲销方案获取TaskNameML
        /// </summary>
        private void SetFTaskMLValue()
        {
            //重置修改的按钮显示名称为“创建调度”
            this.View.GetControl<Button>("FCreateSchedule").Text = ResManager.LoadKDString("创建调度", "015098000002966", SubSystemType.MFG);

            // The default task name embeds the scheme number in three language slots. With no
            // scheme selected, the number part is empty.
            var writeOffScheme = this.View.Model.GetValue<DynamicObject>("FWriteOffScheme", -1);
            string number = ObjectUtils.IsNullOrEmpty(writeOffScheme) ? string.Empty : writeOffScheme.GetDynamicValue<string>("Number", null);

            LocaleValue name = new LocaleValue();
            name[2052] = string.Format("多组织预测冲销调度任务--{0}", number);
            name[1033] = string.Format("Multi-org. Forecast Offset Scheduled Task - {0}", number);
            name[3076] = string.Format("多組織預測沖銷調度任務--{0}", number);

            this.View.Model.SetValue("FTaskNameML", name);
            // Defaults for a new task: interval 9999 with unit code '2', first run 30 minutes
            // after the server time, and an active window from the system minimum to the system
            // maximum date.
            this.View.Model.SetValue("FExecuteInterval", 9999);
            this.View.Model.SetValue("FExecuteIntervalUnit", "2", 0);

            this.View.Model.SetValue("FExecuteDate", MFGServiceHelper.GetSysDate(this.View.Context).AddMinutes(30));
            this.View.Model.SetValue("FBeginTime", KDTimeZone.MinSystemDateTime.Date);
            this.View.Model.SetValue("FEndTime", KDTimeZone.MaxSystemDateTime.Date);
        }

        /// <summary>
        /// 执行计划设置完成，单击【完成】按钮
        /// </summary>
        /// <param name="e"></param>
        protected void ButtonClick_FCreateSchedule(ButtonClickEventArgs e)
        {
            //增加设置
            if (!this.Validate())
            {
                return;
            }

            // Must stay equal to the class string searched in LoadExistsScheduleData, or saved
            // tasks are not matched when the panel is opened again.
            string key = "IxbeNo.MFG.PLN.App.Core.BacksageSchedule.MultiOrgWriteOffSchedule,IxbeNo.MFG.PLN.App.Core";//对应的执行计划规则标识
            var formMetadata = MetaDataServiceHelper.Load(this.Context, "BOS_SCHEDULETYPE", true) as Kingdee.BOS.Core.Metadata.FormMetadata;
            // A header record is created only when no task was loaded. Class, creator and creation
            // time are set only then, so saving an edited task keeps its original creator.
            if (ObjectUtils.IsNullOrEmpty(ScheduleData))
            {
                ScheduleData = new DynamicObject(formMetadata.BusinessInfo.GetDynamicObjectType());
                ScheduleData.SetDynamicObjectItemValue("SCHEDULECLASS", key);
                ScheduleData.SetDynamicObjectItemValue("CREATEUSERID_Id", this.Context.UserId);
                ScheduleData.SetDynamicObjectItemValue("CREATETIME", MFGServiceHelper.GetSysDate(this.View.Context));
            }

            ScheduleData.SetDynamicObjectItemValue("NAME", this.View.Model.GetValue<LocaleValue>("FTaskNameML", -1));
            ScheduleData.SetDynamicObjectItemValue("DESCRIPTION", this.View.Model.GetValue<LocaleValue>("FTaskDescriptionML", -1));

            DynamicObjectCollection scheduleInfos = ScheduleData.GetDynamicValue<DynamicObjectCollection>("SCHEDULEINFO", null);
            DynamicObject scheduleInfo = null;
            // A new record gets one SCHEDULEINFO entry with fixed execution flags and a recovery
            // value of 1200. An existing record reuses its first entry, which is also the one
            // LoadExistsScheduleData reads.
            if (ListUtils.IsEmpty(scheduleInfos))
            {
                var entity = formMetadata.BusinessInfo.GetEntity("SubHeadEntity") as Entity;
                scheduleInfo = new DynamicObject(entity.DynamicObjectType);

                scheduleInfo.SetDynamicObjectItemValue("ISASYNCJOB", false);
                scheduleInfo.SetDynamicObjectItemValue("FISAutoExecute", true);
                scheduleInfo.SetDynamicObjectItemValue("FAutoRecoveryTime", 1200);
                scheduleInfo.SetDynamicObjectItemValue("ISSYSPRESET", true);

                scheduleInfos.Add(scheduleInfo);
            }
            else
            {
                scheduleInfo = scheduleInfos.First();
            }

            // Status is set to '0' on every save, for new and edited tasks alike, before the
            // interval is taken from the panel.
            scheduleInfo.SetDynamicObjectItemValue("STATUS", "0");
            scheduleInfo.SetDynamicObjectItemValue("EXECUTEINTERVAL", this.View.Model.GetValue<string>("FExecuteInterval", -1));
            scheduleInfo.SetDynamicObjectItemValue("EXECUTEINTERVALUNIT", this.View.Model.GetValue<string>("FExecuteIntervalUnit", -1));

            // A first execution time earlier than the system minimum date is replaced by server
            // time plus 30 minutes and written back to the panel. Begin and end are handled below
            // the same way, becoming the system minimum and maximum.
            var sysDate = this.View.Model.GetValue<DateTime>("FExecuteDate", -1);
            if (sysDate < KDTimeZone.MinSystemDateTime.Date)
            {
                var current_DateTime = MFGServiceHelper.GetSysDate(this.View.Context);
                sysDate = current_DateTime.AddMinutes(30);
                this.View.Model.SetValue("FExecuteDate", sysDate);
            }
            var beginDate = this.View.Model.GetValue<DateTime>("FBeginTime", -1);
            if (beginDate < KDTimeZone.MinSystemDateTime.Date)
            {
                beginDate = KDTimeZone.MinSystemDateTime.Date;
                this.View.Model.SetValue("FBeginTime", beginDate);
            }
            var endDate = this.View.Model.GetValue<DateTime>("FEndTime", -1);
            if (endDate < KDTimeZone.MinSystemDateTime.Date)
            {
                endDate = KDTimeZone.MaxSystemDateTime.Date;
                this.View.Model.SetValue("FEndTime", endDate);
            }

            scheduleInfo.SetDynamicObjectItemValue("EXECUTETIME", sysDate);
            scheduleInfo.SetDynamicObjectItemValue("BEGINTIME", beginDate);
            scheduleInfo.SetDynamicObjectItemValue("ENDTIME", endDate);

            #region 设置执行计划任务的参数
            // Task parameters form a JSON object holding only the scheme id, the three dates as
            // 'yyyy/MM/dd' and the auto-split flag. The customer and bill filters of step 1 are
            // not stored.
            JSONObject paraObject = new JSONObject();
            paraObject.Put("WriteOffSchemeId", this.View.Model.GetValue<long>("FWriteOffScheme", -1));

            //设置冲销参数。
            //冲销开始日期
            DateTime startDate = this.View.Model.GetValue<DateTime>("FStartDay", -1);
            // The write-off window is clamped like the schedule window: an early start becomes the
            // system minimum, an early end the system maximum, and both are written back. The
            // unshipped date is clamped but not written back.
            if (startDate < KDTimeZone.MinSystemDateTime.Date)
            {
                startDate = KDTimeZone.MinSystemDateTime.Date;
                this.View.Model.SetValue("FStartDay", startDate);
            }
            //冲销结束日期
            DateTime endDate2 = this.View.Model.GetValue<DateTime>("FEndDay", -1);
            if (endDate2 < KDTimeZone.MinSystemDateTime.Date)
            {
                endDate2 = KDTimeZone.MaxSystemDateTime.Date;
                this.View.Model.SetValue("FEndDay", endDate2);
            }
            // 取预测未出货
            DateTime dateUnshippedOnly = this.View.Model.GetValue<DateTime>("FDateUnshippedOnly", -1);
            if (dateUnshippedOnly < KDTimeZone.MinSystemDateTime.Date)
            {
                dateUnshippedOnly = KDTimeZone.MinSystemDateTime.Date;
            }

            paraObject.Put("StartDay", startDate.Date.ToString("yyyy/MM/dd"));
            paraObject.Put("EndDay", endDate2.Date.ToString("yyyy/MM/dd"));
            paraObject.Put("DateUnshippedOnly", dateUnshippedOnly.Date.ToString("yyyy/MM/dd"));
            paraObject.Put("AutoSplit", this.View.Model.GetValue<bool>("FAutoSplit", -1));

            scheduleInfo.SetDynamicObjectItemValue("Parameters", paraObject.ToJSONString());

            #endregion 设置执行计划任务的参数

            key = ScheduleData.GetDynamicValue<string>("SCHEDULECLASS", null);
            //注：【执行计划】父实体主键为自定义赋值类型，提交时要自动赋值主键值
            DBServiceHelper.AutoSetPrimaryKey(this.Context, new DynamicObject[] { ScheduleData }, formMetadata.BusinessInfo.GetDynamicObjectType());
            // Read after AutoSetPrimaryKey, so a new record already has its id. The Yes answer
            // below filters the schedule list by this id.
            string schPkId= ScheduleData.GetDynamicValue<string>("Id", null);
            IOperationResult result = BusinessDataServiceHelper.Save(this.Context, formMetadata.BusinessInfo, ScheduleData);
            // On success, tipMsg holds the first operation message, or the generic success text
            // when there is none. It is shown only on the No answer.
            if (result.IsSuccess)
            {
                string tipMsg = ResManager.LoadKDString("创建执行计划成功！", "015065000020339", SubSystemType.MFG);
                if (!ListUtils.IsEmpty(result.OperateResult))
                {
                    tipMsg = result.OperateResult.First().Message;
                }
                this.View.ShowMessage(ResManager.LoadKDString("调度任务已创建，当前界面将会关闭，请到计划任务执行中心查看任务执行状态，立即打开任务执行中心？Y/N",
                                    "015098000002961", SubSystemType.MFG),
                    MessageBoxOptions.YesNo,
                    arg =>
                    {
                        // Yes opens the schedule list in a new tab of the parent form, filtered to
                        // this record. No shows tipMsg in the parent. Both send the parent's
                        // actions and then close this wizard.
                        if (arg == MessageBoxResult.Yes)
                        {
                            if (!ObjectUtils.IsNullOrEmpty(this.View))
                            {
                                var showParameter = new ListShowParameter
                                {
                                    ListFilterParameter = { Filter = $" FSCHEDULETYPEID='{schPkId}' " },
                                    FormId = "BOS_SCHEDULETYPE",
                                    OpenStyle = { ShowType = ShowType.MainNewTabPage }
                                };
                                this.View.ParentFormView.ShowForm(showParameter);

                                this.View.SendAynDynamicFormAction(this.View.ParentFormView);
                                this.View.Close();

                            }
                        }
                        else if (!ObjectUtils.IsNullOrEmpty(this.View.ParentFormView))
                        {
                            if (!ObjectUtils.IsNullOrEmpty(this.View))
                            {
                                this.View.ParentFormView
                                    .ShowMessage(string.Format(ResManager.LoadKDString("{0} 请到基础管理->公共设置->其他->执行计划列表查看",
                                            "015065000020340", SubSystemType.MFG),
                                        tipMsg));
                                this.View.SendAynDynamicFormAction(this.View.ParentFormView);
                                this.View.Close();
                            }
                        }
                    });

            }
            else
            {
                // A failed save lists the validation errors and each failed operation message
                // under a heading. The wizard stays open with its values.
                StringBuilder sbMessage = new StringBuilder();
                sbMessage.AppendLine(ResManager.LoadKDString("创建执行计划失败！", "015065000020341", SubSystemType.MFG));

                foreach (ValidationErrorInfo info in result.ValidationErrors)
                {
                    sbMessage.AppendLine(info.Message);
                }
                foreach (OperateResult info in result.OperateResult)
                {
                    if (!info.SuccessStatus)
                    {
                        sbMessage.AppendLine(info.Message);
                    }
                }
                this.View.ShowErrMessage(sbMessage.ToString());
            }
        }

        #endregion

        #region Plugin Interface
        /// <summary>
        /// 检查当前用户是否已经配置参数设置。
        /// 未配置，则没有权限登录。
        /// </summary>
        /// <param name="e"></param>
        public override void PreOpenForm(PreOpenFormEventArgs e)
        {
            // The profile value is read as an integer for organisation 0 and converted to bool, so
            // any non-zero value enables the form. The licence check below runs whether or not
            // opening was cancelled.
            var isMultiOrgWriteOff = Convert.ToBoolean(MFGServiceHelper.GetSystemProfile<int>(e.Context, 0, "MFG_PLNParam", "IsEnableMultiOrgWriteOff"));
            if (!isMultiOrgWriteOff)
            {
                e.Cancel = true;
                e.CancelMessage = ResManager.LoadKDString("系统参数【启用多组织冲销】勾选后，才允许使用多组织预测冲销功能！", "015098000018768", SubSystemType.MFG);
            }

            //没有设置 则不能使用功能
            MFGLicenseVerifier.CheckViewOnlyOperation(e.Context);
        }

        public override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The remembered scheme is loaded after the base load, so EndDateUpdate can fill the
            // scheme-dependent dates on the bound model.
            LoadLastSchemes();
        }

        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);
            // All routing tables are filled here, before any button click or step change can be
            // dispatched through them.
            AddFieldDataChangedHandler();
            AddStepChangingEventHandler();
            AddStepChangedEventHandler();
            AddButtonClickEventHandler();

            // Only the date part of the server time is kept. EndDateUpdate adds hours or days to
            // it.
            sysDateTime = Kingdee.BOS.ServiceHelper.TimeServiceHelper.GetSystemDateTime(this.View.Context).Date;
        }

        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);

            // Standard edition locks the auto-split field and replaces the welcome label text.
            if (this.Context.IsStandardEdition())
            {
                FormUtils.StdLockField(this.View, "FAutoSplit");
                this.View.GetControl("FLabel").Text = ResManager.LoadKDString("欢迎使用预测冲销系统!", "015098000016779", SubSystemType.MFG);
            }
            // The panel starts hidden, so the first FAdvScheduleOpt click opens it and loads the
            // schedule fields.
            this.View.GetControl<Panel>("FPanel_Schdule").Visible = false;
        }

        public override void BeforeBindData(EventArgs e)
        {
            base.BeforeBindData(e);
            // Button layout for step 1: direct write-off is shown; finish, confirm write-off, show
            // result and the progress panel are hidden.
            this.View.GetControl<Button>("FBtnDiretCalc").Visible = true;
            this.View.GetControl<Button>("FFinish").Visible = false;
            this.View.GetControl<Panel>("FPanelBar").Visible = false;
            this.View.GetControl<Button>("FDoWriteOff").Visible = false;
            this.View.GetControl<Button>("FShowResult").Visible = false;


        }

        public override void AuthPermissionBeforeF7Select(AuthPermissionBeforeF7SelectEventArgs e)
        {
            base.AuthPermissionBeforeF7Select(e);
            switch (e.FieldKey)
            {
                case "FCustomerIds"://客户
                    // Customer selection is not isolated by organisation. BeforeF7Select and
                    // BeforeSetItemValueByNumber instead limit customers to the scheme's
                    // organisations.
                    e.IsIsolationOrg = false;
                    break;
            }
        }

        /// <summary>
        /// F7过滤客户,预测和销售订单
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);
            string customerFilter = string.Empty;
            long writeSchemeId = View.Model.GetValue<long>("FWriteOffScheme", -1);
            string filter;
            switch (e.FieldKey)
            {
                case "FCustomerIds"://客户
                    // All three lookups need a scheme, because their filters come from its
                    // relation entries and parameters.
                    if (writeSchemeId <= 0)
                    {
                        this.View.ShowErrMessage("请先选择预测冲销方案!");
                        e.Cancel = true;
                        return;
                    }
                    customerFilter = GetCustomerFilter();
                    if (!string.IsNullOrWhiteSpace(customerFilter))
                    {
                        e.ListFilterParameter.Filter = StringUtils.JoinFilterString(e.ListFilterParameter.Filter, customerFilter);
                    }
                    break;
                case "FForecastNo"://预测
                    if (writeSchemeId <= 0)
                    {
                        this.View.ShowErrMessage("请先选择预测冲销方案!");
                        e.Cancel = true;
                        return;
                    }
                    filter = GetFoFilter();
                    // GetFoFilter returns empty when the scheme lacks organisations, parameters or
                    // bill types. '1=0' then makes the list show nothing rather than everything.
                    if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(filter))
                    {
                        filter = "1=0";
                    }
                    // ShowBill opens a multi-select list and writes back both the visible bill
                    // numbers and the hidden entry id list.
                    ShowBill("FFilterFoEntryIds", "FForecastNo", "PLN_FORECAST", filter);
                    break;
                case "FSaleNo"://销售订单
                    if (writeSchemeId <= 0)
                    {
                        this.View.ShowErrMessage("请先选择预测冲销方案!");
                        e.Cancel = true;
                        return;
                    }
                    filter = GetSoFilter();
                    if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(filter))
                    {
                        filter = "1=0";
                    }
                    ShowBill("FFilterSoEntryIds", "FSaleNo", "SAL_SaleOrder", filter);
                    break;
            }
        }


        public override void BeforeSetItemValueByNumber(BeforeSetItemValueByNumberArgs e)
        {
            base.BeforeSetItemValueByNumber(e);
            string customerFilter = string.Empty;
            long writeSchemeId = View.Model.GetValue<long>("FWriteOffScheme", -1);
            // Typing a customer number directly applies the same scheme check and organisation
            // filter as the lookup.
            switch (e.BaseDataFieldKey)
            {
                case "FCustomerIds"://客户
                    if (writeSchemeId <= 0)
                    {
                        this.View.ShowErrMessage("请先选择预测冲销方案!");
                        e.Cancel = true;
                        return;
                    }
                    customerFilter = GetCustomerFilter();
                    if (!string.IsNullOrWhiteSpace(customerFilter))
                    {
                        e.Filter = StringUtils.JoinFilterString(e.Filter, customerFilter);
                    }
                    break;
            }
        }

        private string GetCustomerFilter()
        {
            string filter = string.Empty;

            //获取冲销方案
            DynamicObject writeOffScheme = View.Model.GetValue<DynamicObject>("FWriteOffScheme", -1);
            List<long> orgds = new List<long>();
            //方案分录
            DynamicObjectCollection writeOffRelationEntryCol = writeOffScheme.GetDynamicValue<DynamicObjectCollection>("WriteOffRelation");
            // Collects the forecast and order source organisations of every relation entry without
            // duplicates. For example, entries (100, 200) and (100, 300) give ' FUseOrgId IN
            // (100,200,300)' plus fixed document and forbid status conditions.
            foreach (DynamicObject dataEntity in writeOffRelationEntryCol)
            {
                long srcOrgId = dataEntity.GetDynamicValue("ForecastSrcOrgId_Id", 0L);
                if (!orgds.Contains(srcOrgId))
                {
                    orgds.Add(srcOrgId);
                }
                long foOrgId = dataEntity.GetDynamicValue("OrderSrcOrgId_Id", 0L);
                if (!orgds.Contains(foOrgId))
                {
                    orgds.Add(foOrgId);
                }

            }
            if (ListUtils.IsEmpty(orgds))
            {
                filter = " 1=0";
            }
            else
            {
                filter = string.Format(" FUseOrgId IN ({0}) AND FDOCUMENTSTATUS='C' AND FFORBIDSTATUS='A'", string.Join(",", orgds));
            }
            return filter;
        }

        private string GetSoFilter()
        {
            string filter = string.Empty;

            //获取冲销方案
            DynamicObject writeOffScheme = View.Model.GetValue<DynamicObject>("FWriteOffScheme", -1);
            List<long> orgds = new List<long>();
            //方案分录
            DynamicObjectCollection writeOffRelationEntryCol = writeOffScheme.GetDynamicValue<DynamicObjectCollection>("WriteOffRelation");
            // Only order source organisations limit sales orders, with duplicates removed. An
            // empty list returns the empty filter.
            orgds = writeOffRelationEntryCol.Select(o => o.GetDynamicValue("OrderSrcOrgId_Id", 0L)).Distinct().ToList();
            if (ListUtils.IsEmpty(orgds))
            {
                return filter;
            }
            DynamicObjectCollection writeOffParams = writeOffScheme.GetDynamicValue<DynamicObjectCollection>("WriteOffParam");
            if (ListUtils.IsEmpty(writeOffParams))
            {
                return filter;
            }
            // Only the first WriteOffParam row is read. Missing parameters or bill types also
            // return an empty string, which BeforeF7Select turns into '1=0'.
            DynamicObject param = writeOffParams.FirstOrDefault();
            string billTypes = param.GetDynamicValue<string>("FSrcBillType", null);
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(billTypes))
            {
                return filter;
            }
            // Bill types 'x,y' become FBillTypeID IN ('x','y'). The delivery date must lie within
            // the step-1 window, both ends included, and the cancel status must be 'A'.
            List<string> billTypeIds = billTypes.Split(',').ToList();
            bool IsCalcUnApprove = param.GetDynamicValue<bool>("IsCalcUnApprove", false);
            bool IsCloseCalc = param.GetDynamicValue<bool>("FIsCloseCalc", false);
            DateTime startDate = this.View.Model.GetValue<DateTime>("FStartDay", -1);
            DateTime endDate = this.View.Model.GetValue<DateTime>("FEndDay", -1);
            filter = string.Format(" FSaleOrgId IN ({0}) AND FBillTypeID IN ('{1}') AND FDeliveryDate >= {2} And FDeliveryDate <= {3} AND FCancelStatus='A' ",string.Join(",", orgds),
                                            string.Join("','", billTypeIds), "{ts'" + startDate + "'}", "{ts'" + endDate + "'}");
            // Unless the scheme counts closed orders, the close status and the MRP close, freeze
            // and terminate statuses must all be 'A'. Document status is then limited to 'C', or
            // to anything but 'Z' when unapproved bills count.
            if (!IsCloseCalc)
            {
                filter = StringUtils.JoinFilterString(filter, " FCloseStatus='A' AND FMrpCloseStatus='A' AND FMrpFreezeStatus='A' AND FMrpTerminateStatus='A' ");
            }
            if (!IsCalcUnApprove)
            {
                filter = StringUtils.JoinFilterString(filter, " FDocumentStatus ='C' ");
            }
            else
            {
                filter = StringUtils.JoinFilterString(filter, " FDocumentStatus <>'Z' "); //暂存的单据无法保存，不予处理。
            }

            return filter;
        }

        private string GetFoFilter()
        {
            string filter = string.Empty;

            //获取冲销方案
            DynamicObject writeOffScheme = View.Model.GetValue<DynamicObject>("FWriteOffScheme", -1);
            List<long> orgds = new List<long>();
            //方案分录
            DynamicObjectCollection writeOffRelationEntryCol = writeOffScheme.GetDynamicValue<DynamicObjectCollection>("WriteOffRelation");
            // Forecasts are limited by the forecast source organisations of the relation entries,
            // with duplicates removed.
            orgds = writeOffRelationEntryCol.Select(o => o.GetDynamicValue("ForecastSrcOrgId_Id", 0L)).Distinct().ToList();
            if (ListUtils.IsEmpty(orgds))
            {
                return filter;
            }
            DynamicObjectCollection writeOffParams = writeOffScheme.GetDynamicValue<DynamicObjectCollection>("WriteOffParam");
            if (ListUtils.IsEmpty(writeOffParams))
            {
                return filter;
            }
            DynamicObject param = writeOffParams.FirstOrDefault();
            string billTypes = param.GetDynamicValue<string>("ForecastBillType", null);
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(billTypes))
            {
                return filter;
            }
            List<string> billTypeIds = billTypes.Split(',').ToList();

            DateTime startDate = this.View.Model.GetValue<DateTime>("FStartDay", -1);
            DateTime endDate = this.View.Model.GetValue<DateTime>("FEndDay", -1);
            DateTime nowDate = MFGServiceHelper.GetSysDate(this.Context);
            nowDate = nowDate.Date;
            // A forecast is listed when its period straddles the window start, or ends strictly
            // inside the window, and it has not ended before today. With a window of days 1 to 31,
            // a forecast over days -10 to 10 passes the first test, days 5 to 20 passes the
            // second, and days 5 to 40 passes neither.
            filter = string.Format(" FForeOrgId IN ({0}) AND FBillTypeID IN ('{1}') AND ((FStartDate < {2} AND FEndDate > {2})"
                + "  OR (FEndDate > {2} AND FEndDate < {3})) AND FEndDate >= {4}  AND FCancelStatus='A' AND FCloseStatus <> 'B' ",
                                            string.Join(",", orgds), string.Join("','", billTypeIds),
                                            "{ts'" + startDate + "'}", "{ts'" + endDate + "'}", DateTimeFormatUtils.ToKSQlFormat(nowDate));
           
            return filter;
        }

        private void ShowBill(string entryIdkey,string billNoKey, string formId, string filter)
        {
            // Multi-select lookup list with its filter panel hidden. It uses the same permission
            // item id as the result list in StepChanging_FPanelStep2To3.
            var showType = new ListSelBillShowParameter();
            showType.FormId = formId;
            showType.IsShowFilter = false;
            showType.MultiSelect = true;
            showType.ParentPageId = this.View.PageId;
            showType.IsLookUp = true;
            showType.ListFilterParameter.Filter = filter;
            showType.PermissionItemId = "6e44119a58cb4a8e86f6c385e14a17ad";
            this.View.ShowForm(showType, result =>
            {
                var formResult = result.ReturnData;
                if (formResult is ListSelectedRowCollection)
                {
                    ListSelectedRowCollection results = formResult as ListSelectedRowCollection;
                    if (results.Count > 0)
                    {
                        object val = null;
                        // Distinct bill numbers are joined with ';' for display. The distinct
                        // entry primary keys, joined the same way, are what GetBillScope and
                        // RunDireWriteOff split and parse. Three entries picked from two bills
                        // give two numbers but three ids.
                        val = string.Join(";", results.Select(w => w.BillNo).Distinct());
                        this.View.Model.SetValue(billNoKey, val);
                        var ids = results.Select(s => s.EntryPrimaryKeyValue).ToList().Distinct();
                        string entryIds = string.Join(";", ids);
                        this.Model.SetValue(entryIdkey, entryIds);
                    }
                }
            });
        }


        public override void OnQueryProgressValue(QueryProgressValueEventArgs e)
        {
            base.OnQueryProgressValue(e);
            #region 线程状态推送
            // Polled while the progress bar runs. Nothing happens unless a background task has
            // been started.
            if (_isRunProgress)
            {
                #region 异常
                // Errors are checked before any result field. The bar goes to 100 with an error
                // caption, the message box appears once, and the method returns without clearing
                // _isRunProgress.
                if (_catchThreadException)
                {
                    e.Caption = ResManager.LoadKDString("冲销出现错误,请查看日志...", "015098000018771", SubSystemType.MFG);
                    e.Value = 100;
                    if (!string.IsNullOrWhiteSpace(_errThrowMessage))
                    {
                        this.View.ShowErrMessage(_errThrowMessage);
                        _errThrowMessage = string.Empty;
                    }
                    
                    return;
                }
                #endregion

                #region 读取冲销范围
                // A scope result fills the grids through LoadBillScope, stops polling, enables
                // confirm write-off and hides FNext. The field is then cleared so a later poll
                // does not refill the grids.
                if (_BillScopeResult != null)
                {
                    bool isAutoSplit = this.View.Model.GetValue<bool>("FAutoSplit", -1);
                    LoadBillScope(((WriteOffOperationResult)_BillScopeResult.FuncResult).WriteOffDataEntities);

                    e.Value = 30;
                    e.Caption = ResManager.LoadKDString("选择冲销数据...", "015098000018772", SubSystemType.MFG);
                    _isRunProgress = false;
                    this.View.GetControl<Panel>("FPanelBar").Visible = false;
                    this.View.GetControl<Button>("FDoWriteOff").Enabled = true;
                    this.View.GetControl<Button>("FNext").Visible = false;
                    _BillScopeResult = null;
                }
                #endregion 读取冲销范围

                #region 执行冲销
                // On success the buttons switch to the finished layout and ShowWriteOffResult
                // moves on to step 3. Neither _WriteOffResult nor _isRunProgress is cleared in
                // this branch.
                if (_WriteOffResult != null && this._WriteOffResult.IsSuccess)
                {
                    e.Value = 100;
                    e.Caption = ResManager.LoadKDString("冲销运行完成，可以点击按钮进行结果查询！", "015098000018773", SubSystemType.MFG);
                    this.View.GetControl<Button>("FDoWriteOff").Visible = false;
                    this.View.GetControl<Button>("FNext").Visible = true;
                    this.View.GetControl<Button>("FPrevious").Enabled = false;
                    this.View.GetControl<Button>("FBtnDiretCalc").Visible = false;
                    this.View.GetControl<Button>("FFinish").Visible = true;
                    this.View.GetControl<Button>("FFinish").Enabled = true;
                    this.ShowWriteOffResult();
                    this.View.GetControl<Panel>("FPanelBar").Visible = false;
                }
                else if (_WriteOffResult != null)
                {
                    // On failure, validation errors and failed operation messages are shown when
                    // there are any. The result is cleared, polling stops and the progress panel
                    // is hidden.
                    e.Value = 100;
                    e.Caption = ResManager.LoadKDString("冲销出现错误,请查看日志...", "015098000018771", SubSystemType.MFG);
                    StringBuilder sbMessage = new StringBuilder();
                    foreach (ValidationErrorInfo info in _WriteOffResult.ValidationErrors)
                    {
                        sbMessage.AppendLine(info.Message);
                    }
                    foreach (OperateResult info in _WriteOffResult.OperateResult)
                    {
                        if (!info.SuccessStatus)
                        {
                            sbMessage.AppendLine(info.Message);
                        }
                    }
                    if (sbMessage.Length > 0)
                    {
                        this.View.ShowErrMessage(sbMessage.ToString());
                    }
                    _WriteOffResult = null;
                    _isRunProgress = false;
                    this.View.GetControl<Panel>("FPanelBar").Visible = false;
                    return;
                }
                #endregion 执行冲销

                // While still running, the caption says the scope is being fetched. A bar that has
                // reached 100 gets the completion caption, and a blank caption is replaced by
                // spaces.
                e.Caption = ResManager.LoadKDString("获取冲销数据范围...", "015098000018774", SubSystemType.MFG);
                if (e.Value >= 100)
                {
                    e.Value = 100;
                    e.Caption = ResManager.LoadKDString("冲销运行完成，可以点击按钮进行结果查询！", "015098000018773", SubSystemType.MFG);
                }
                if (string.IsNullOrWhiteSpace(e.Caption))
                {
                    e.Caption = "     ";
                }
            }
            #endregion
        }

        public override void ButtonClick(ButtonClickEventArgs e)
        {
            base.ButtonClick(e);
            // View-only users get no handler at all, although base.ButtonClick has already run.
            if (MFGBillUtil.IsViewOnlyUser(this.View, e))
                return;
            Action<ButtonClickEventArgs> action;
            // Keys without a registered handler, such as FNext, get only the base behaviour.
            if (_buttonClickEventHandlers.TryGetValue(e.Key, out action) && action != null)
            {
                action(e);
            }
        }

        public override void WizardStepChanging(WizardStepChangingEventArgs e)
        {
            base.WizardStepChanging(e);
            // The first activation of the wizard has no old step, so no leaving handler applies.
            if (e.OldWizardStep == null)
            {
                return;
            }

            Action<WizardStepChangingEventArgs> action;
            // Key is the step being left plus the direction. Handlers are registered with
            // direction values 1 and 2, so 'FPanelStep2_2' runs StepChanging_FPanelStep2To1.
            string key = string.Format("{0}_{1}", e.OldWizardStep.ContainerKey, e.UpDownEnum);
            if (_stepChangingEventHandler.TryGetValue(key, out action) && action != null)
            {
                action(e);
            }
        }

        public override void WizardStepChanged(WizardStepChangedEventArgs e)
        {
            base.WizardStepChanged(e);
            Action<WizardStepChangedEventArgs> action;
            // Keyed by the step being entered. Arriving at FPanelStep2 with direction 1 queues the
            // scope query.
            string key = string.Format("{0}_{1}", e.WizardStep.ContainerKey, e.UpDownEnum);
            if (_stepChangedEventHandler.TryGetValue(key, out action) && action != null)
            {
                action(e);
            }
        }
        #endregion

        #region Event Handler
        private void AddFieldDataChangedHandler()
        {
        }

        private void AddStepChangingEventHandler()
        {
            // Step 2 has two leaving handlers, told apart only by the direction value.
            this.AddStepChangingEventHandler("FPanelStep1", this.StepChanging_FPanelStep1To2, 1);
            this.AddStepChangingEventHandler("FPanelStep2", this.StepChanging_FPanelStep2To3, 1);
            this.AddStepChangingEventHandler("FPanelStep2", this.StepChanging_FPanelStep2To1, 2);
        }

        private void AddStepChangingEventHandler(string stepKey, Action<WizardStepChangingEventArgs> func, int stepDirection = 1)
        {
            // The update delegate returns the value already stored, so a second registration for
            // the same key keeps the first handler.
            this._stepChangingEventHandler.AddOrUpdate(string.Format("{0}_{1}", stepKey, stepDirection), func,
                (key, instance) =>
                {
                    return instance;
                });
        }

        private void AddStepChangedEventHandler()
        {
            //此处是【下一步】
            this.AddStepChangedEventHandler("FPanelStep2", this.StepChanged_FPanelStep1_UpTo2, 1);
        }

        private void AddStepChangedEventHandler(string stepKey, Action<WizardStepChangedEventArgs> func, int stepDirection = 1)
        {
            _stepChangedEventHandler.AddOrUpdate(string.Format("{0}_{1}", stepKey, stepDirection), func,
                (key, instance) =>
                {
                    return instance;
                });
        }

        private void AddButtonClickEventHandler()
        {
            // Each button key is registered with the same first-wins update delegate.
            _buttonClickEventHandlers.AddOrUpdate("FBtnDiretCalc",
                this.ButtonClick_FBtnDireCalc,
                (key, instance) =>
                {
                    return instance;
                });
            _buttonClickEventHandlers.AddOrUpdate("FDoWriteOff",
                this.ButtonClick_FDoWriteOff,
                (key, instance) =>
                {
                    return instance;
                });
            _buttonClickEventHandlers.AddOrUpdate("FShowResult",
                this.ButtonClick_FShowResult,
                (key, instance) =>
                {
                    return instance;
                });

            _buttonClickEventHandlers.AddOrUpdate("FAdvScheduleOpt",
                this.ButtonClick_FAdvScheduleOpt,
                (key, instance) =>
                {
                    return instance;
                });
            _buttonClickEventHandlers.AddOrUpdate("FCreateSchedule",
                this.ButtonClick_FCreateSchedule,
                (key, instance) =>
                {
                    return instance;
                });
        }
       
        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);
            long schemaId;
            switch (e.Field.Key)
            {
                case "FWriteOffScheme"://冲销方案
                    // A new scheme invalidates the bill and customer filters picked under the old
                    // one, so they are cleared before the schedule panel and the default dates are
                    // refreshed.
                    this.View.Model.SetValue("FFilterSoEntryIds", "");
                    this.View.Model.SetValue("FFilterFoEntryIds", "");
                    this.View.Model.SetValue("FForecastNo", "");
                    this.View.Model.SetValue("FSaleNo", "");
                    this.View.Model.SetValue("FCustomerIds", 0);

                    UpdateSchduleBySchemeChanged();

                    schemaId = this.View.Model.GetValue<long>("FWriteOffScheme", -1);
                    EndDateUpdate(schemaId);
                    break;
                case "FForecastNo":
                    // Clearing a bill number box also clears its hidden entry id list, so no stale
                    // ids reach the write-off filter option.
                    if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(Convert.ToString(e.NewValue)))
                    {
                        this.View.Model.SetValue("FFilterFoEntryIds", "");
                    }
                    break;
                case "FSaleNo":
                    if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(Convert.ToString(e.NewValue)))
                    {
                        this.View.Model.SetValue("FFilterSoEntryIds", "");
                    }
                    break;
            }
        }

        private void UpdateSchduleBySchemeChanged()
        {
            bool isVisible = this.View.GetControl<Panel>("FPanel_Schdule").Visible;

            // Only a visible panel is reloaded. A hidden panel is refreshed when FAdvScheduleOpt
            // next opens it.
            if (isVisible)
            {
                bool isExits = LoadExistsScheduleData();
                if (!isExits)
                {
                    SetFTaskMLValue();
                }
            }
        }

        private void EndDateUpdate(long schemaId)
        {
            //更新结束日期
            if (schemaId == 0)
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("请先录入预测冲销方案！", "015098000018775", SubSystemType.MFG));
                return;
            }

            // Loads the full scheme record to read its first WriteOffParam row. First throws if
            // the scheme has no such row.
            var formMetadata = MetaDataServiceHelper.Load(this.Context, "REQ_WRITEOFFSCHEME", true) as Kingdee.BOS.Core.Metadata.FormMetadata;
            DynamicObject dataObject = BusinessDataServiceHelper.LoadSingle(this.Context, schemaId
                , formMetadata.BusinessInfo.GetDynamicObjectType());
            DynamicObjectCollection paramCol = dataObject["WriteOffParam"] as DynamicObjectCollection;

            // The end day is today at 23:59:59 plus DefaultDays: server day D with 30 default days
            // gives day D+30 at 23:59:59.
            int defaultDays = paramCol.First().GetDynamicObjectItemValue("DefaultDays", 0);
            //更新结束日期
            this.View.Model.SetValue("FEndDay", new DateTime(sysDateTime.Year, sysDateTime.Month, sysDateTime.Day, 23, 59, 59).AddDays(defaultDays));

            // A non-zero DelayDays moves the start day back from today at midnight, so 7 gives
            // today minus 7 days. Zero leaves the current start untouched.
            int delayDays = paramCol.FirstOrDefault().GetDynamicValue<int>("DelayDays", 0);
            if (delayDays != 0)
            {
                this.Model.SetValue("FStartDay", new DateTime(sysDateTime.Year, sysDateTime.Month, sysDateTime.Day).AddDays(-delayDays));
            }
            // With UnshippedQtyOnly, the unshipped date becomes the first of the current month. On
            // day 10, AddDays(1 - 10) steps back 9 days.
            if (paramCol.First().GetDynamicObjectItemValue("UnshippedQtyOnly", false))
            {
                this.View.Model.SetValue("FDateUnshippedOnly", sysDateTime.AddDays(1 - sysDateTime.Day));
            }
        }

        /// <summary>
        /// 带出缺省冲销方案
        /// </summary>
        private void LoadLastSchemes()
        {
            long schemaId = WriteOffSchemeServiceHelper.GetDefaultSchemeId(Context);
            // 0 means no remembered scheme. SaveDefaultSchemeId stores one each time a write-off
            // run starts.
            if (schemaId != 0)
            {
                this.View.Model.SetValue("FWriteOffScheme", schemaId);
                EndDateUpdate(schemaId);
            }
        }

        private void SetStartDateDefaultValue()
        {
            this.Model.BeginIniti();
            this.View.Model.SetValue("FStartDay", sysDateTime.AddDays(-180), -1);
            this.Model.EndIniti();
        }
        /// <summary>
        /// 点击下一步之前的校验
        /// 根据不同步骤做不同的校验
        /// </summary>
        /// <returns></returns>
        private bool Validate()
        {
            ///在步骤1需要做的校验
            ///校验冲销范围

            if (this.View.Model.GetValue("FWriteOffScheme") == null)
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("预测冲销方案不能为空。", "015098000019393", SubSystemType.MFG));
                return false;
            }
            DateTime startDate = this.View.Model.GetValue<DateTime>("FStartDay", -1);//冲销开始日期
            DateTime endDate = this.View.Model.GetValue<DateTime>("FEndDay", -1);//冲销结束日期
            // Equal start and end dates pass. Only a start strictly after the end is rejected.
            if (startDate > endDate)
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("冲销结束日期不能小于冲销开始日期。", "015098000002971", SubSystemType.MFG));
                return false;
            }

            return true;
        }

        /// <summary>
        /// 从计划参数面板往下到冲销统计中间的操作
        /// 业务汇总与冲销执行结果之间的步骤
        /// </summary>
        /// <param name="e"></param>
        private void StepChanged_FPanelStep1_UpTo2(WizardStepChangedEventArgs e)
        {
            // Shows the progress bar and queues GetBillScope. Its result reaches the grids only
            // through OnQueryProgressValue.
            this.View.GetControl<Panel>("FPanelBar").Visible = true;
            this.View.GetControl<ProgressBar>("FProgressBar").Start(1);
            this._isRunProgress = true;
            MainWorker.QuequeTask(((IDynamicFormView)this.View).Context
                , new Action(this.GetBillScope), delegate(AsynResult result)
                {
                    if (!result.Success)
                    {
                        this._catchThreadException = true;
                        //捕获异常，设置冲销出错标记
                        if (result.Exception != null)
                        {
                            string strErrMessage = ResManager.LoadKDString("计算出现错误,请查看日志...", "015098000002952", SubSystemType.MFG);
                            if (result.Exception.InnerException != null && result.Exception.InnerException.InnerException != null)
                            {
                                strErrMessage = result.Exception.InnerException.InnerException.Message;
                            }
                            this._errThrowMessage = string.Format("{0}{1}{2}", strErrMessage, "\t\n", result.Exception.Message);
                        }
                    }
                });

        }

        private void GetBillScope()
        {
            // On the direct path the results already exist, so the forced pass through step 2 must
            // not start another scope query.
            if (this._isDirectWriteOff)
            {
                return;
            }
            //获取冲销方案
            var writeOffScheme = this.View.Model.GetValue<DynamicObject>("FWriteOffScheme", -1);
            //冲销开始日期
            DateTime startDate = this.View.Model.GetValue<DateTime>("FStartDay", -1);
            //冲销结束日期
            DateTime endDate = this.View.Model.GetValue<DateTime>("FEndDay", -1);
            //是否自动拆分
            bool isAutoSplit = this.View.Model.GetValue<bool>("FAutoSplit", -1);
            // 取预测未出货
            DateTime dateUnshippedOnly = this.View.Model.GetValue<DateTime>("FDateUnshippedOnly", -1);
            // Builds the same filter option as RunDireWriteOff from the same fields, including the
            // ';'-joined entry id lists.
            string filterFoEntryIds = this.View.Model.GetValue<string>("FFilterFoEntryIds", -1);
            string filterSoEntryIds = this.View.Model.GetValue<string>("FFilterSoEntryIds", -1);
            //设置预测冲销参数
            WriteOffFilterOption option = new WriteOffFilterOption();
            
            if (!ListUtils.IsEmpty(this.View.Model.GetValue<DynamicObjectCollection>("FCustomerIds", -1)))
            {
                List<long> customerIds = this.View.Model.GetValue<DynamicObjectCollection>("FCustomerIds", -1).GetDynamicObjectColumnValues<DynamicObject>("CustomerIds")
                    .Select(o => o.GetDynamicValue("MsterID", 0L)).ToList();
                option.CustomerIds = customerIds;
            }
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(filterFoEntryIds))
            {
                List<string> foEntryIds = filterFoEntryIds.Split(';').ToList();
                option.FoEntryids = foEntryIds.Select(i => Convert.ToInt64(i)).ToList();
            }
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(filterSoEntryIds))
            {
                List<string> soEntryIds = filterSoEntryIds.Split(';').ToList();
                option.SoEntryids = soEntryIds.Select(i => Convert.ToInt64(i)).ToList();
            }

            try
            {
                // The result is handed over through _BillScopeResult. OnQueryProgressValue casts
                // its FuncResult to WriteOffOperationResult to fill the grids.
                this._BillScopeResult = NewWriteOffServiceHelper.GetBillScope(this.Context, writeOffScheme, startDate, endDate, isAutoSplit, dateUnshippedOnly, option);
            }
            catch (Exception ex)
            {
                //线程异常时，捕获异常
                this._catchThreadException = true;
                string strErrMessage = ResManager.LoadKDString("计算出现错误,请查看日志...", "015098000002952", SubSystemType.MFG);
                if (ex.InnerException != null && ex.InnerException.InnerException != null)
                {
                    strErrMessage = ex.InnerException.InnerException.Message;
                }
                this._errThrowMessage = string.Format("{0}{1}{2}", strErrMessage, "\t\n", ex.Message);
            }
        }

        /// <summary>
        /// 读取界面关键数据
        /// 主要是预测与源单数据
        /// </summary>
        /// <param name="dataEntities"></param>
        private void LoadBillScope(IEnumerable<ExtendedDataEntity> dataEntities)
        {
            // Grid rows are rebuilt between BeginIniti and EndIniti. The views are refreshed only
            // after EndIniti.
            this.Model.BeginIniti();
            string foentityKey = "FFoEntity";
            Entity foentryEntity = this.Model.BillBusinessInfo.GetEntryEntity(foentityKey);
            // These fields hold the model's own entry collections, so clearing and filling them
            // changes the grids directly.
            this.detailFoDataEntities = this.Model.GetEntityDataObject(foentryEntity);
            this.detailFoDataEntities.Clear();
            var formMetadata_Fo = MetaDataServiceHelper.Load(this.Context, "REQ_MultiOrgWriteOff", true) as Kingdee.BOS.Core.Metadata.FormMetadata;
            DynamicObjectType foDataEntityType = formMetadata_Fo.BusinessInfo.GetEntity("FFoEntity").DynamicObjectType;

            string entityKey = "FSrcEntity";
            Entity entryEntity = this.Model.BillBusinessInfo.GetEntryEntity(entityKey);
            this.detailSrcDataEntities = this.Model.GetEntityDataObject(entryEntity);
            this.detailSrcDataEntities.Clear();
            var formMetadata = MetaDataServiceHelper.Load(this.Context, "REQ_MultiOrgWriteOff", true) as Kingdee.BOS.Core.Metadata.FormMetadata;
            DynamicObjectType srcDataEntityType = formMetadata.BusinessInfo.GetEntity("FSrcEntity").DynamicObjectType;

            var formMetadateBill = MetaDataServiceHelper.Load(this.Context, "REQ_WriteOffBillData", true) as Kingdee.BOS.Core.Metadata.FormMetadata;
            // writeOffDatas keeps every record the service returned, including forecasts not shown
            // in a grid. RunWriteOff submits this collection.
            this.writeOffDatas = new DynamicObjectCollection(formMetadateBill.BusinessInfo.GetDynamicObjectType());
            foreach (var dataEntity in dataEntities)
            {
                this.writeOffDatas.Add(dataEntity.DataEntity);
            }
            //对不使用的冲销数据进行过滤
            CustomFilter(this.writeOffDatas);
            #region 缓存业务对象
            // Records with BillCategory 'A' go to the forecast grid and all others to the source
            // grid.
            foreach (DynamicObject writeOffBill in this.writeOffDatas)
            {
                if ("A".Equals(writeOffBill.GetDynamicObjectItemValue<string>("BillCategory", null)))//预测单
                {
                    FillFoEntity(writeOffBill, detailFoDataEntities, foDataEntityType);
                }
                else//源单
                {
                    FillSrcEntity(writeOffBill, detailSrcDataEntities, srcDataEntityType);
                }
            }
            // Referenced base data is loaded for the new rows before the extension fields are
            // added and the views refreshed.
            DBServiceHelper.LoadReferenceObject(this.Context, detailFoDataEntities.ToArray(), foDataEntityType, false);
            DBServiceHelper.LoadReferenceObject(this.Context, detailSrcDataEntities.ToArray(), srcDataEntityType, false);
            LoadSrcBillFieldExt();
            LoadForecastFieldExt();
            #endregion 缓存业务对象
            this.Model.EndIniti();
            this.View.UpdateView("FSrcEntity");
            this.View.UpdateView("FFoEntity");
            // Runs after the views are refreshed and sets per-row editability of the quantity
            // columns.
            UpdateQtyFieldsStatus();
        }

        public virtual DynamicObjectCollection CustomFilter(DynamicObjectCollection writeOffDatas)
        {
            // Hook for subclasses. LoadBillScope ignores the returned collection, so an override
            // must remove rows from the passed collection itself.
            return writeOffDatas;
        }

        private void LoadSrcBillFieldExt()
        {
            // Runs only when the form defines an operation coded SrcBillFieldExt. The option names
            // the source grid and the columns holding each row's bill form, header id and entry
            // id.
            FormOperation formOperation = this.View.BusinessInfo.GetForm().FormOperations.Where(w => w.Operation.EqualsIgnoreCase("SrcBillFieldExt")).FirstOrDefault();
            if (ObjectUtils.IsNullOrEmpty(formOperation))
            {
                return;
            }
            ExtFieldMapOption opt = new ExtFieldMapOption();
            opt.FormId = "REQ_MultiOrgWriteOff";
            opt.EntryKey = "FSrcEntity";
            opt.EntryProp = "SrcEntity";
            opt.OperationNumber = formOperation.Id;
            opt.BillFormIdKey = "FOrderSrcBill";
            opt.BillInterIdKey = "FId";
            opt.BillEntryIdKey = "FEntryId";
            opt.Data = this.View.Model.DataObject;

            SupplyDemandStateRptServiceHelper.LoadCustPropertyByEFM(this.Context, opt);
        }

        private void LoadForecastFieldExt()
        {
            // Same extension load for the forecast grid, driven by an operation coded
            // ForecastFieldExt and the Fo-prefixed id columns.
            FormOperation formOperation = this.View.BusinessInfo.GetForm().FormOperations.Where(w => w.Operation.EqualsIgnoreCase("ForecastFieldExt")).FirstOrDefault();
            if (ObjectUtils.IsNullOrEmpty(formOperation))
            {
                return;
            }
            ExtFieldMapOption opt = new ExtFieldMapOption();
            opt.FormId = "REQ_MultiOrgWriteOff";
            opt.EntryKey = "FFoEntity";
            opt.EntryProp = "FoEntity";
            opt.OperationNumber = formOperation.Id;
            opt.BillFormIdKey = "FForecastSrcBill";
            opt.BillInterIdKey = "FFoId";
            opt.BillEntryIdKey = "FFoEntryId";
            opt.Data = this.View.Model.DataObject;

            SupplyDemandStateRptServiceHelper.LoadCustPropertyByEFM(this.Context, opt);
        }

        private void UpdateQtyFieldsStatus()
        {
            foreach (DynamicObject dataEntity in detailSrcDataEntities)
            {
                // A row's quantity stays editable only while its base quantity is below the
                // original base quantity: 40 of 100 is editable, 100 of 100 is locked.
                if (dataEntity.GetDynamicObjectItemValue("BaseQty", 0m) < dataEntity.GetDynamicObjectItemValue("BaseOriQty", 0m))
                {
                    //可冲销数量还未全部冲销完成
                    this.View.StyleManager.SetEnabled("FQty", dataEntity, "QtyPolicy", true);
                }
                else
                {
                    this.View.StyleManager.SetEnabled("FQty", dataEntity, "QtyPolicy", false);
                }
            }
            foreach (DynamicObject dataEntity in detailFoDataEntities)
            {
                if (dataEntity.GetDynamicObjectItemValue("FoBaseQty", 0m) < dataEntity.GetDynamicObjectItemValue("FoBaseOriQty", 0m))
                {
                    //可冲销数量还未全部冲销完成
                    this.View.StyleManager.SetEnabled("FFoQty", dataEntity, "QtyPolicy", true);
                }
                else
                {
                    this.View.StyleManager.SetEnabled("FFoQty", dataEntity, "QtyPolicy", false);
                }
            }
        }

        private void FillFoEntity(DynamicObject writeOffBill, DynamicObjectCollection detailDataEntities, DynamicObjectType foDataEntityType)
        {
            string billType = writeOffBill.GetDynamicValue<string>("BillTypeId", (string)null);
            // Forecasts whose bill type parameter MfgPolicyId is '0' are left out of the grid.
            // Their records stay in writeOffDatas with the values they were loaded with.
            DynamicObject billTypeObj = BusinessDataServiceHelper.LoadBillTypePara(base.Context, "PLN_ForecastBillTypeParam", billType, true);

            if (billTypeObj != null && billTypeObj.GetDynamicObjectItemValue<string>("MfgPolicyId", (string)null) == "0")
                return;

            DynamicObject dataEntity = (DynamicObject)foDataEntityType.CreateInstance();

            dataEntity["IsSelectFo"] = true;
            dataEntity["FoNo"] = writeOffBill.GetDynamicObjectItemValue<string>("RelationBillNo");
            dataEntity["ForecastSrcBill_Id"] = writeOffBill.GetDynamicObjectItemValue<string>("RelationFormId_Id");
            dataEntity["FoEntrySeq"] = writeOffBill.GetDynamicObjectItemValue<int>("RelationEntrySeq", 0);
            dataEntity["FoCustId_Id"] = writeOffBill.GetDynamicObjectItemValue<string>("CustID_Id");
            dataEntity["FoDemandOrgId_Id"] = writeOffBill.GetDynamicObjectItemValue<long>("DemandOrgId_Id");
            dataEntity["FoMaterialId_Id"] = writeOffBill.GetDynamicObjectItemValue<long>("MaterialId_Id");
            dataEntity["FOrgId_Id"] = writeOffBill.GetDynamicObjectItemValue<long>("SupplyOrgId_Id");
            dataEntity["FoOriginalQty"] = writeOffBill.GetDynamicObjectItemValue<decimal>("OriginalQty");
            dataEntity["FoBaseOriQty"] = writeOffBill.GetDynamicObjectItemValue<decimal>("BaseOriginalQty");
            dataEntity["FoQty"] = writeOffBill.GetDynamicObjectItemValue<decimal>("Qty");
            dataEntity["FoBaseQty"] = writeOffBill.GetDynamicObjectItemValue<decimal>("BaseQty");
            dataEntity["FoBaseUnitId_Id"] = writeOffBill.GetDynamicObjectItemValue<long>("BaseUnitID_Id");
            dataEntity["StartDate"] = writeOffBill.GetDynamicObjectItemValue<DateTime>("ForecastStartDate");
            dataEntity["FoUnitID_Id"] = writeOffBill.GetDynamicObjectItemValue<long>("UnitId_Id");
            dataEntity["FoMtoNo"] = writeOffBill.GetDynamicObjectItemValue<string>("MtoNo");
            dataEntity["FoId"] = writeOffBill.GetDynamicObjectItemValue<long>("RelationInterId");
            dataEntity["FoEntryId"] = writeOffBill.GetDynamicObjectItemValue<long>("RelationEntryId");
            dataEntity["FoWriteOffQty"] = writeOffBill.GetDynamicObjectItemValue<decimal>("WriteOffQty");
            dataEntity["OrderQty"] = writeOffBill.GetDynamicObjectItemValue<decimal>("ExecQty");
            dataEntity["FoBomId"] = writeOffBill.GetDynamicObjectItemValue<long>("BomId_Id");
            dataEntity["FoAuxPropId_Id"] = writeOffBill.GetDynamicObjectItemValue<long>("AuxPropId_Id");
            // Key1 links the row back to its write-off record when RunWriteOff copies edits.
            dataEntity["Key1"] = writeOffBill.GetDynamicObjectItemValue<string>("Id");
            detailDataEntities.Add(dataEntity);
        }

        private void FillSrcEntity(DynamicObject writeOffBill, DynamicObjectCollection detailDataEntities, DynamicObjectType srcDataEntityType)
        {

            DynamicObject dataEntity = (DynamicObject)srcDataEntityType.CreateInstance();
            // Source rows also start selected. Values are copied across from the write-off record.
            dataEntity["IsSelect"] = true;
            dataEntity["No"] = writeOffBill.GetDynamicObjectItemValue<string>("RelationBillNo");
            dataEntity["OrderSrcBill_Id"] = writeOffBill.GetDynamicObjectItemValue<string>("RelationFormId_Id");
            dataEntity["EntrySeq"] = writeOffBill.GetDynamicObjectItemValue<int>("RelationEntrySeq", 0);
            dataEntity["CustId_Id"] = writeOffBill.GetDynamicObjectItemValue<string>("CustID_Id");
            dataEntity["MaterialId_Id"] = writeOffBill.GetDynamicObjectItemValue<long>("MaterialId_Id");
            dataEntity["SupplyOrgId_Id"] = writeOffBill.GetDynamicObjectItemValue<long>("SupplyOrgId_Id");
            dataEntity["DemandOrgId_Id"] = writeOffBill.GetDynamicObjectItemValue<long>("DemandOrgId_Id");
            dataEntity["OriginalQty"] = writeOffBill.GetDynamicObjectItemValue<decimal>("OriginalQty");
            dataEntity["BaseOriQty"] = writeOffBill.GetDynamicObjectItemValue<decimal>("BaseOriginalQty");
            dataEntity["Qty"] = writeOffBill.GetDynamicObjectItemValue<decimal>("Qty");
            dataEntity["BaseUnitId_Id"] = writeOffBill.GetDynamicObjectItemValue<long>("BaseUnitID_Id");
            dataEntity["BaseQty"] = writeOffBill.GetDynamicObjectItemValue<decimal>("BaseQty");
            dataEntity["UnitID_Id"] = writeOffBill.GetDynamicObjectItemValue<long>("UnitId_Id");
            dataEntity["PlanDate"] = writeOffBill.GetDynamicObjectItemValue<DateTime>("DemandDate");
            dataEntity["DocumentStatus"] = writeOffBill.GetDynamicObjectItemValue<string>("BillStatus");
            dataEntity["MtoNo"] = writeOffBill.GetDynamicObjectItemValue<string>("MtoNo");
            dataEntity["Id"] = writeOffBill.GetDynamicObjectItemValue<long>("RelationInterId");
            dataEntity["EntryId"] = writeOffBill.GetDynamicObjectItemValue<long>("RelationEntryId");
            dataEntity["WriteOffQty"] = writeOffBill.GetDynamicObjectItemValue<decimal>("WriteOffQty");
            dataEntity["DeliCommitQty"] = writeOffBill.GetDynamicObjectItemValue<decimal>("ExecQty");
            dataEntity["BomId"] = writeOffBill.GetDynamicObjectItemValue<long>("BomId_Id");
            dataEntity["AuxPropId_Id"] = writeOffBill.GetDynamicObjectItemValue<long>("AuxPropId_Id");
            // Key links the row back to its write-off record when RunWriteOff copies edits.
            dataEntity["Key"] = writeOffBill.GetDynamicObjectItemValue<string>("Id");
            detailDataEntities.Add(dataEntity);
        }

        /// <summary>
        /// 从冲销范围到计划参数下一步的操作
        /// </summary>
        /// <param name="e"></param>
        private void StepChanging_FPanelStep1To2(WizardStepChangingEventArgs e)
        {
            // Query-only users cannot move to step 2, as they cannot start a direct write-off.
            if (MFGCommonUtil.IsOnlyQueryUser(this.Context))
            {
                e.Cancel = true;
                this.View.ShowErrMessage(string.Format(ResManager.LoadKDString("用户“{0}”为仅查询许可用户，不能执行 “下一步” 操作，请联系系统管理员！", "015098000016623", SubSystemType.MFG, new object[] { })
                    , this.Context.UserName));
                return;
            }
            //校验界面数据
            if (!this.Validate())
            {
                e.Cancel = true;
                return;
            }
            // Switches to the step-2 buttons. Confirm write-off stays disabled until
            // OnQueryProgressValue has loaded the scope.
            this.View.GetControl<Button>("FBtnDiretCalc").Visible = false;
            this.View.GetControl<Button>("FFinish").Visible = true;
            this.View.GetControl<Button>("FNext").Enabled = false;
            this.View.GetControl<Button>("FDoWriteOff").Visible = true;
            this.View.GetControl<Button>("FDoWriteOff").Enabled = false;
        }
        /// <summary>
        /// 从计划参数完成到预测冲销统计
        /// </summary>
        /// <param name="e"></param>
        private void StepChanging_FPanelStep2To3(WizardStepChangingEventArgs e)
        {
            var writeOffScheme = this.View.Model.GetValue<DynamicObject>("FWriteOffScheme", -1);
            // The result table name is derived from the scheme's primary key and handed to the
            // result list as a custom parameter.
            string tableName = NewWriteOffServiceHelper.GetResultTableName(this.Context, OrmUtils.GetPrimaryKeyValue<long>(writeOffScheme, true));
            // A list embedded on an earlier visit is closed first, so the container holds only one
            // result list.
            if (!StringUtils.IsEmpty(this.listPageId))
            {
                var oldView = ((IDynamicFormView)(this.View)).GetView(this.listPageId);
                oldView.Close();
                ((IDynamicFormView)this.View).SendDynamicFormAction(oldView);
            }
            // A new sequential GUID becomes the page id of the embedded list and is remembered for
            // the next visit.
            this.listPageId = SequentialGuid.NewGuid().ToString();
            ListShowParameter showParam = new ListShowParameter
            {
                FormId = "REQ_WriteOffResult",
                PermissionItemId = "6e44119a58cb4a8e86f6c385e14a17ad",
                ListType = 1,
                IsShowApproved = false,
                IsShowUsed = false,
                MultiSelect = false,
                IsLookUp = false,
                IsShowQuickFilter = false,
                IsShowFilter = false,
                PageId = this.listPageId,
                ParentPageId = this.View.PageId,
                OpenStyle = { TagetKey = "FPanelWriteOffResult", ShowType = ShowType.InContainer },
            };
            showParam.CustomParams.Add("FResultTableName", tableName);
            showParam.CustomParams.Add("FOnlyShowWriteOffBill", "false");

            this.View.ShowForm(showParam);
        }

        private void StepChanging_FPanelStep2To1(WizardStepChangingEventArgs e)
        {
            // Restores the step-1 button layout and hides the progress panel.
            this.View.GetControl<Button>("FBtnDiretCalc").Visible = true;
            this.View.GetControl<Button>("FFinish").Visible = false;
            this.View.GetControl<Button>("FNext").Visible = true;
            this.View.GetControl<Button>("FNext").Enabled = true;
            this.View.GetControl<Button>("FDoWriteOff").Visible = false;
            this.View.GetControl<Panel>("FPanelBar").Visible = false;
            // Going back to step 1 clears the direct-offset flag, the error flag, the preview grids,
            // any pending scope result and the progress polling. The next pass forward then loads
            // the scope again from scratch.
            this._isDirectWriteOff = false;
            if (this.detailFoDataEntities != null)
                this.detailFoDataEntities.Clear();
            if (this.detailSrcDataEntities != null)
                this.detailSrcDataEntities.Clear();
            this._BillScopeResult = null;
            this._catchThreadException = false;
            _isRunProgress = false;
            this.Model.DeleteEntryData("FSrcEntity");
            this.Model.DeleteEntryData("FFoEntity");
        }
        #endregion
        #endregion

        /// <summary>
        /// Case-insensitive comparer for the handler tables. Two nulls are equal, and a null never
        /// equals a string.
        /// </summary>
        internal class IgnoreCaseStringComparer : IEqualityComparer<string>
        {
            public bool Equals(string x, string y)
            {
                if (x == null && y == null)
                {
                    return true;
                }
                if (x == null || y == null)
                {
                    return false;
                }
                return StringUtils.EqualsIgnoreCase(x, y);
            }

            public int GetHashCode(string obj)
            {
                // Lower-casing before hashing gives the same hash to keys that differ only in
                // case, such as 'FNext' and 'fnext'.
                return obj.ToLower().GetHashCode();
            }
        }
    }
}
