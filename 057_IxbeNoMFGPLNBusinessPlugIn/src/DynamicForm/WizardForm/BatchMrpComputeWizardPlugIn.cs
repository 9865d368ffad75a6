/*
 * Runs material requirements planning for several plan schemes in one batch through a two-step
 * wizard. Step one collects scheme rows and their MPS/MRP flags. Leaving that step validates the
 * rows, sorts them by sequence number, copies them into a schedule entry with new task ids, bill
 * numbers and end dates, and caches the full scheme objects in schemeDic. On step two, Next either
 * computes the rows one by one on a background worker while OnQueryProgressValue polls progress,
 * or saves the calc bills plus a scheduled job that runs them later. Button and step events reach
 * handlers through case-insensitive dictionaries that OnInitialize fills.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.KDThread;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args.WizardForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.DynamicForm.PlugIn.WizardForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Log;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PLN.MrpEntity;
using IxbeNo.Core.MFG.PLN.ParamOption;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.BusinessCommon;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.PLN;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using SCHEDULETYPE = IxbeNo.FIN.Core.Object.ARAP.SCHEDULETYPE;
using IxbeNo.BD.ServiceHelper;

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm.WizardForm
{
    /// <summary>
    /// 批量MRP运算向导界面插件
    /// </summary>
    [Description("批量计划运算向导表单插件")]
    public class BatchMrpComputeWizardPlugIn : AbstractWizardFormPlugIn
    {
        /// <summary>
        /// StyleManager里下一步按钮授权控制策略ID
        /// </summary>
        private const string KEY_STYLEMANAGER_POLICY = "_WizardWebFormView_";

        /// <summary>
        /// 用于接收从参数界面传递参数
        /// </summary>
        private ShowMRPWizardOption showOption = null;

        /// <summary>
        /// 是否捕获到线程异常
        /// </summary>
        private bool _catchThreadException = false;

        /// <summary>
        /// 计算结果
        /// </summary>
        private IOperationResult _computeResult;

        /// <summary>
        /// 向导步骤切换事件处理委托
        /// </summary>
        private ConcurrentDictionary<string, Action<WizardStepChangingEventArgs>> _stepChangingEventHandler = new ConcurrentDictionary<string, Action<WizardStepChangingEventArgs>>(new IgnoreCaseStringComparer());

        /// <summary>
        /// 向导步骤切换事件处理委托
        /// </summary>
        private ConcurrentDictionary<string, Action<WizardStepChangedEventArgs>> _stepChangedEventHandler = new ConcurrentDictionary<string, Action<WizardStepChangedEventArgs>>(new IgnoreCaseStringComparer());

        /// <summary>
        /// 按钮点击事件处理委托
        /// </summary>
        private ConcurrentDictionary<string, Action<ButtonClickEventArgs>> _buttonClickEventHandlers = new ConcurrentDictionary<string, Action<ButtonClickEventArgs>>(new IgnoreCaseStringComparer());

        /// <summary>
        /// 使用排程的计算中高级选项面板是否显示
        /// </summary>
        private bool _advSchedulePanelVisible;

        /// <summary>
        /// 异常信息
        /// </summary>
        private string _errThrowMessage = string.Empty;

        /// <summary>
        /// Index of the schedule-entry row being computed now. CalcSingle advances it after each
        /// row finishes, and OnQueryProgressValue treats CurrentCalRow == CurrentRowCount as the
        /// end of the batch.
        /// </summary>
        private int CurrentCalRow = 0;
        /// <summary>
        /// Number of schedule-entry rows, set by CreateScheduleEntry when the wizard enters step
        /// two. The immediate run and CreateMrpScheduleTask both stop at this count.
        /// </summary>
        private int CurrentRowCount = 0;
        /// <summary>
        /// Highest whole percent shown for the current row; CalcSingle resets it to 0. Progress
        /// values below it are ignored, so the shown figure never drops.
        /// </summary>
        private int CurrentScheduleValue = 0;
        /// <summary>
        /// Set once a run or a schedule job has been started from step two. A repeated Next click
        /// then neither restarts the calculation chain nor creates a second job.
        /// </summary>
        private bool isRunMrp = false;
        /// <summary>
        /// Plan scheme objects keyed by scheme id, filled by CacheSchemeObjs on entering step two.
        /// GenerateMrpDataObject reads demand options from it and returns a calc bill without
        /// demand rows when an id is missing.
        /// </summary>
        private Dictionary<long, System.Linq.IGrouping<long, DynamicObject>> schemeDic;

        #region IgnoreCaseStringComparer 忽略大小写的比较器
        /// <summary>
        /// Shared by the three handler dictionaries, so keys such as FNext and fnext reach the same
        /// handler.
        /// </summary>
        internal class IgnoreCaseStringComparer : IEqualityComparer<string>
        {
            public bool Equals(string x, string y)
            {
                if (x == null && y == null) return true;
                if (x == null || y == null) return false;

                return StringUtils.EqualsIgnoreCase(x, y);
            }

            /// <summary>
            /// Lower-cases before hashing, so strings that the case-insensitive Equals treats as
            /// equal also hash alike, as a dictionary requires.
            /// </summary>
            public int GetHashCode(string obj)
            {
                return obj.ToLower().GetHashCode();
            }
        }
        #endregion

        #region ButtonClickEvents 按钮事件
        /// <summary>
        /// 清除缓存
        /// </summary>
        /// <param name="e"></param>
        protected void ButtonClick_FClearMrpCache(ButtonClickEventArgs e)
        {
            // Any exception from clearing the cache is discarded, so the user gets no message
            // whether the call succeeds or fails.
            try
            {
                MFGServiceHelper.ClearMFGCacheData(this.Context);
            }
            catch
            { }
        }

        /// <summary>
        /// 物料清单整体性检查
        /// </summary>
        /// <param name="e"></param>
        protected void ButtonClick_FBtnBomNestCheck(ButtonClickEventArgs e)
        {
            // Opens the integrity check form as a child of this wizard. The organisation ids it
            // needs are passed through the view session, not through the show parameter.
            DynamicFormShowParameter parameter = new BillShowParameter();
            parameter.FormId = "PLN_MAINTAINLLC";
            parameter.ParentPageId = View.PageId;
            parameter.MultiSelect = false;

            // Replaces the session entry if it exists and adds it otherwise, so each check sees
            // the organisations of the scheme rows as they are now.
            if (View.Session.ContainsKey("MaterialIdsForIntegrityCheck"))
            {
                View.Session["MaterialIdsForIntegrityCheck"] = this.GetMaterialIdsByInDemand();
            }
            else
            {
                View.Session.Add("MaterialIdsForIntegrityCheck", this.GetMaterialIdsByInDemand());
            }

            View.ShowForm(parameter);
        }

        /// <summary>
        /// 下一步
        /// </summary>
        /// <param name="e"></param>
        protected void ButtonClick_FNext(ButtonClickEventArgs e)
        {
            #region 只查用户权限校验
            // Stops query-only users on every step; cancelling the click also keeps the wizard
            // from advancing.
            if (MFGCommonUtil.IsOnlyQueryUser(this.Context))
            {
                // 用户“{0}”为仅查询许可用户，不能执行 “下一步” 操作，请联系系统管理员！
                this.View.ShowErrMessage(string.Format(ResManager.LoadKDString("用户“{0}”为仅查询许可用户，不能执行 “下一步” 操作，请联系系统管理员！", "015098000016623", SubSystemType.MFG, new object[0]), this.Context.UserName));
                e.Cancel = true;
                return;
            }
            #endregion

            // On any step other than FPanelStep2 the handler returns without cancelling, so the
            // wizard's own step change, including step-one validation, goes ahead.
            if (this.View.CurrentWizardStep.ContainerKey != "FPanelStep2")
            {
                return;
            }
            // On step two Next does not move the wizard: the click is cancelled and the button
            // acts as the start button for the batch.
            e.Cancel = true;
            ///这里暂时设置为不可用就行了,待完成运算后，再恢复可用
            View.GetControl<Button>("FPrevious").Enabled = false;
            View.GetControl<Button>("FNext").Enabled = false;
            // FComputeStyle 1 computes at once in this session; any other value creates a
            // scheduled job instead.
            Field field = View.BillBusinessInfo.GetField("FComputeStyle");
            int iComputeStyle = Convert.ToInt32(field.DynamicProperty.GetValue(Model.DataObject));
            // Immediate mode: starts the progress bar, sets the header status to 2, stores the
            // scheme rows for the next opening, then hands the first row to CalcSingle, which
            // chains the remaining rows.
            if (iComputeStyle == 1)
            {
                //计算进度条初始化
                View.GetControl<ProgressBar>("FProgressBar").Start(1);
                //Entity是一样的
                EntryEntity scheduleEntity = this.Model.BillBusinessInfo.GetEntryEntity("ScheduleEntity");
                //获取运算方案Entry
                int scheduleEntryRowCount = this.Model.GetEntryRowCount("FScheduleEntity");
                //将计算状态置为计算中
                this.Model.SetValue("FComputeStatus", 2.ToString());
                //保存本次的计划方案keys用于下一次打开向导的时候默认展示上次的数据
                PlanSchemaServiceHelper.SaveMrpDefaultSchemeId4Batch(this.Context, this.GetSchemeLst(), "BatchMRP");
                // Every click resets the row to 0, but CalcSingle is called only the first time,
                // because isRunMrp stays true afterwards.
                CurrentCalRow = 0;
                if (!this.isRunMrp)
                {
                    CalcSingle();
                    this.isRunMrp = true;
                }
            }
            else
            {
                // Scheduled mode: a click after a job has been created returns at once, so the
                // wizard saves only one job.
                if (this.isRunMrp)
                {
                    return;
                }
                CreateMrpScheduleTask();
                this.isRunMrp = true;
                // The wizard closes after the question is answered, whatever the answer. Yes also
                // opens the scheduled job list in the parent view, when a parent view exists.
                View.ShowMessage(ResManager.LoadKDString("调度任务已创建，当前界面将会关闭，请到计划任务执行中心查看任务执行状态，立即打开任务执行中心？Y/N", "015098000002961", SubSystemType.MFG), MessageBoxOptions.YesNo, delegate (MessageBoxResult result)
                {
                    if (result == MessageBoxResult.Yes && View.ParentFormView != null)
                    {
                        ListShowParameter parameter = new ListShowParameter();
                        // Limits the job list to jobs whose class is the MRP compute service, the
                        // same string CreateMrpScheduleTask writes into SCHEDULECLASS.
                        parameter.ListFilterParameter.Filter = "FSCHEDULECLASS='IxbeNo.MFG.PLN.App.Core.MrpComputeService,IxbeNo.MFG.PLN.App.Core'";
                        parameter.FormId = "BOS_SCHEDULETYPE";
                        parameter.OpenStyle.ShowType = ShowType.Floating;
                        View.ParentFormView.ShowForm(parameter);
                    }
                    View.Close();
                });
            }
        }

        /// <summary>
        /// 上一步
        /// </summary>
        /// <param name="e"></param>
        protected void ButtonClick_FPrevious(ButtonClickEventArgs e)
        {
            // Going back applies the scheme rules again to every scheme row. The MPS/MRP flags are
            // reset from each scheme's options, which can overwrite ticks the user changed
            // earlier.
            this.SetMRPEnable();
        }

        /// <summary>
        /// 设置MRP的可用性(订单或是预测设置了不参与MRP通过该方法)
        /// </summary>
        private void SetMRPEnable()
        { 
             // Reads the scheme entry FSchemeEntity; only rows that have a scheme id are changed
             // below.
             EntryEntity scheduleEntity = this.Model.BillBusinessInfo.GetEntryEntity("FSchemeEntity");
             var dynamicobjtype = scheduleEntity.DynamicObjectType;
             var scheduleentry= this.Model.GetEntityDataObject(scheduleEntity).ToList();
             // Loads only the fields the rules need (selection, form type and the
             // MPS-only/MRP-only options), through a cached load that is then keyed by scheme Id.
             var schemeids = scheduleentry.Select(x => IxbeNo.Core.MFG.EntityHelper.DataEntityExtend.GetDynamicValue<object>(x, "SchemeId_Id")).ToList();
             FormMetadata meta = (FormMetadata)MetaDataServiceHelper.Load(this.Context, "PLN_PLANSCHEME");
             List<string> selectorFields = new List<string> { "FID", "FDSIsSelect", "FDSFormType", "FIsMPSOnly", "FIsMRPOnly"};
             var g5 = meta.BusinessInfo.GetSubBusinessInfo(selectorFields);
             DynamicObjectType schemaType = g5.GetDynamicObjectType();
             // Keyed by Id because the loaded schemes do not come back in entry-row order.
             var dyDic=MFGServiceHelper.LoadWithCache(this.Context, schemeids.ToArray(), schemaType).ToDictionary(o => o.GetDynamicObjectItemValue<Int64>("Id", 0));
             //通过数据库加载出来的计划方案与分录的顺序不一样
             foreach (var entity in scheduleentry)
             {
                 // IndexOf turns the row object into the grid index that SetValue and
                 // GetFieldEditor need.
                 int row = scheduleentry.IndexOf(entity);
                 long schemaId = IxbeNo.Core.MFG.EntityHelper.DataEntityExtend.GetDynamicValue<long>(entity, "SchemeId_Id");
                 // Rows without a scheme, and rows whose scheme was not loaded, keep their current
                 // flags and enabled state.
                 if (schemaId == 0)
                 {
                     continue;
                 }else{
                     DynamicObject dynamicobj = null;
                     if (dyDic.TryGetValue(schemaId,out dynamicobj))
                     {
                         // The rules apply in this order: MPS-only first, then MRP-only, then the
                         // demand-source check. SetIsMpsOrMrpPlan uses the same order for one row.
                         // Only the first entry of OtherOptionList is read.
                         var ismpsonly = ((PlanSchemaDataView)dynamicobj).OtherOptionList.First().IsMPSOnly;
                         if (ismpsonly)
                         {
                             this.View.Model.SetValue("FIsMpsPlan", true, row);
                             this.View.GetFieldEditor("FIsMpsPlan", row).SetEnabled("", false);
                             this.View.Model.SetValue("FIsMrpPlan", false, row);
                             this.View.GetFieldEditor("FIsMrpPlan", row).SetEnabled("", false);
                         }
                         else
                         {
                             // An MRP-only scheme turns MRP on and MPS off and locks both check
                             // boxes, the mirror of the MPS-only case.
                             var ismrponly = ((PlanSchemaDataView)dynamicobj).OtherOptionList.First().IsMRPOnly;
                             if (ismrponly)
                             {
                                 this.View.Model.SetValue("FIsMrpPlan", true, row);
                                 this.View.GetFieldEditor("FIsMrpPlan", row).SetEnabled("", false);
                                 this.View.Model.SetValue("FIsMpsPlan", false, row);
                                 this.View.GetFieldEditor("FIsMpsPlan", row).SetEnabled("", false);
                             }
                             else
                             {
                                 // When neither option is set, a selected demand source of form
                                 // type 5 ticks MRP and clears MPS; without one, both are ticked.
                                 // In both cases the user can still change them.
                                 var dsOption = ((PlanSchemaDataView)dynamicobj).DSOptionList;
                                 var selectDs = dsOption.Where(c => c.FormType == "5" && c.IsSelect);
                                 if (selectDs.ToList().Count > 0)
                                 {
                                     this.View.Model.SetValue("FIsMrpPlan", true, row);
                                     this.View.Model.SetValue("FIsMpsPlan", false, row);
                                     this.View.GetFieldEditor("FIsMrpPlan", row).SetEnabled("", true);
                                     this.View.GetFieldEditor("FIsMpsPlan", row).SetEnabled("", true);
                                 }else{
                                     this.View.GetFieldEditor("FIsMrpPlan", row).SetEnabled("", true);
                                     this.View.Model.SetValue("FIsMrpPlan", true, row);
                                     this.View.GetFieldEditor("FIsMpsPlan", row).SetEnabled("", true);
                                     this.View.Model.SetValue("FIsMpsPlan", true, row);
                                 }
                             }
                         }
                     }
                 }
             }
        }

        /// <summary>
        /// 优先级计算
        /// </summary>
        /// <param name="e"></param>
        protected void ButtonClick_FBtnCalcPriority(ButtonClickEventArgs e)
        {
            // A message is shown only on success; a failed result shows nothing here.
            if (PriorityCalcServiceHelper.CalcPriority(Context).IsSuccess)
                this.View.ShowMessage(ResManager.LoadKDString("优先级计算完成！", "015098000002958", SubSystemType.MFG));
        }

        /// <summary>
        /// 直接运算
        /// </summary>
        /// <param name="e"></param>
        protected void ButtonClick_FBtnDireCalc(ButtonClickEventArgs e)
        {
            #region 只查用户权限校验
            // After the same query-only check as FNext, the handler clicks FNext twice. The first
            // click leaves step one through its validation and builds the schedule entry. The
            // second click, made on step two, starts the run or creates the job. If validation
            // cancels the first click, the wizard is still on step one when the second click
            // arrives.
            if (MFGCommonUtil.IsOnlyQueryUser(this.Context))
            {
                // 用户“{0}”为仅查询许可用户，不能执行 “直接运算” 操作，请联系系统管理员！
                this.View.ShowErrMessage(string.Format(ResManager.LoadKDString("用户“{0}”为仅查询许可用户，不能执行 “直接运算” 操作，请联系系统管理员！", "015098000016624", SubSystemType.MFG, new object[0]), this.Context.UserName));
                e.Cancel = true;
                return;
            }
            #endregion

            ((this.View as IDynamicFormViewService)).ButtonClick("FNext", "");
            ((this.View as IDynamicFormViewService)).ButtonClick("FNext", "");
        }

        /// <summary>
        /// 查询MRP运算日志
        /// </summary>
        protected void ButtonClick_FQueryMrpLog()
        {
            // Takes the calc bill number from the current schedule row and looks up the log record
            // by that number through a bound parameter.
            string calcBillNo = MFGBillUtil.GetValue<string>(this.View.Model, "FCalcBillNo", this.Model.GetEntryCurrentRowIndex("FScheduleEntity"));
            QueryBuilderParemeter queryParamater = new QueryBuilderParemeter
            {
                FormId = "PLN_MRPLOG",
                SelectItems = SelectorItemInfo.CreateItems("FId", "FNumber"),
                FilterClauseWihtKey = " FNumber  = @calcBillNo "
            };

            //显示参数设置
            BillShowParameter showParameter = new BillShowParameter();
            // Passes these custom parameters to the log form unchanged; the form opens in edit
            // mode on the record found.
            showParameter.CustomParams.Add("ShowFirstPanel", "false");
            showParameter.CustomParams.Add("MasterDataFilter", "FNumber <> 'DS000001'");
            showParameter.FormId = "PLN_MRPLOG";
            showParameter.Status = OperationStatus.EDIT;

            DynamicObjectCollection resultCol = QueryServiceHelper.GetDynamicObjectCollection(this.Context, queryParamater, new List<SqlParam> { new SqlParam("@calcBillNo", KDDbType.String, calcBillNo) });
            // If no log exists yet for this bill number, an error is shown instead of opening the
            // form.
            if (!ListUtils.IsEmpty(resultCol))
            {
                // Only the first matching log is opened.
                showParameter.PKey = resultCol[0].GetDynamicObjectItemValue<string>("FId", "0");
                this.View.ShowForm(showParameter);
            }
            else this.View.ShowErrMessage(ResManager.LoadKDString("MRP运算初始化未完成!", "015098000012112", SubSystemType.MFG));
        }

        /// <summary>
        /// 高级设置
        /// </summary>
        /// <param name="e"></param>
        protected void ButtonClick_FAdvScheduleOpt(ButtonClickEventArgs e)
        {
            // Flips the flag and keeps the button caption and FPanel2 visibility in line with it.
            // AfterBindData shows the panel at start while the flag is still false, so the first
            // click leaves the panel visible and only changes the caption.
            this._advSchedulePanelVisible = !this._advSchedulePanelVisible;
            this.View.GetControl<Button>("FAdvScheduleOpt").Text = this._advSchedulePanelVisible ? ResManager.LoadKDString("简单设置", "015098000002962", SubSystemType.MFG) : ResManager.LoadKDString("高级设置", "015098000002963", SubSystemType.MFG);
            this.View.GetControl<Panel>("FPanel2").Visible = this._advSchedulePanelVisible;
        }

        #region 执行实际计算
        /// <summary>
        /// 执行MRP计算
        /// </summary>
        void RunMrp()
        {
            // Runs on a worker thread for the row at CurrentCalRow. Exceptions from building or
            // running the bill are caught and recorded in _catchThreadException and
            // _errThrowMessage, where the completion callback and OnQueryProgressValue find them.
            try
            {
                var orderView = GenerateMrpDataObject(CurrentCalRow);
                OperateOption option = OperateOption.Create();
                // Keeps the returned result so OnQueryProgressValue can show the row as finished
                // even if the progress service returns no data for it.
                _computeResult = MrpComputeServiceHelper.RunMrp(Context, orderView, option);
            }
            catch (Exception ex)
            {
                LoggerWithContext.Error(Context, "PLN", "IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm.BatchMrpComputeWizardPlugIn,Call Method (ButtonClick_FNext)", ex);
                _catchThreadException = true;
                string errmsg = ResManager.LoadKDString("计算出现错误,请查看日志...", "015098000002952", SubSystemType.MFG);
                // Uses the exception message two levels down when there is one, since it is closer
                // to the cause than the wrapping exceptions; otherwise the generic see-the-log
                // text stays.
                if (ex.InnerException != null && ex.InnerException.InnerException != null)
                {
                    errmsg = ex.InnerException.InnerException.Message;
                    LoggerWithContext.Error(Context, "PLN", errmsg, ex.InnerException.InnerException);
                }
                _errThrowMessage = errmsg;
            }
        }

        /// <summary>
        /// 创建MRP计划调度任务
        /// </summary>
        void CreateMrpScheduleTask()
        {
            // Scheduled mode: saves every schedule row as a calc bill now and puts only their task
            // ids into the job, joined by commas in row order.
            List<string> mrpIds = new List<string>();
            for (int i = 0; i < this.CurrentRowCount; i++)
            {
                mrpIds.Add(MFGBillUtil.GetValue<string>(Model, "FMrpTaskId", i));
                var orderView = this.GenerateMrpDataObject(i);
                BusinessDataServiceHelper.Save(Context, orderView);
            }

            // A time earlier than the system date-time is replaced by the system date-time plus
            // two minutes. Example: at a system time of 10:00, an FExecuteDate of 09:00 becomes
            // 10:02, while 11:00 is kept.
            DateTime? executeTime = new DateTime?(MFGBillUtil.GetValue<DateTime>(Model, "FExecuteDate"));
            DateTime sysDate = MFGServiceHelper.GetSysDate(this.Context);
            FormMetadata scheduleMd = MetaDataServiceHelper.Load(this.Context, "BOS_SCHEDULETYPE") as FormMetadata;
            // Builds a new job from the BOS_SCHEDULETYPE metadata with one schedule-info row;
            // every later setting reaches that row through First().
            SCHEDULETYPE schedule = (SCHEDULETYPE)new DynamicObject(scheduleMd.BusinessInfo.GetDynamicObjectType());
            schedule.SCHEDULEINFOList.AddNew();
            SCHEDULETYPE.SCHEDULEINFO busyness = schedule.SCHEDULEINFOList.First();
            if (!executeTime.HasValue || (executeTime.HasValue && executeTime < sysDate))
                busyness.EXECUTETIME = sysDate.AddMinutes(2);
            else
                busyness.EXECUTETIME = executeTime;
            DateTime beginTime = MFGBillUtil.GetValue<DateTime>(Model, "FBeginTime");
            DateTime endTime = MFGBillUtil.GetValue<DateTime>(Model, "FEndTime");
            schedule.SCHEDULEINFOList.First().EXECUTEINTERVALUNIT = MFGBillUtil.GetValue<string>(Model, "FExecuteIntervalUnit");
            schedule.SCHEDULEINFOList.First().EXECUTEINTERVAL = MFGBillUtil.GetValue<long>(Model, "FExecuteInterval");
            // The job class is the MRP compute service; FNext filters the job list by this same
            // string.
            schedule.SCHEDULECLASS = "IxbeNo.MFG.PLN.App.Core.MrpComputeService,IxbeNo.MFG.PLN.App.Core";
            schedule.SCHEDULEINFOList.First().BEGINTIME = new DateTime?(beginTime);
            schedule.SCHEDULEINFOList.First().ENDTIME = new DateTime?(endTime);
            schedule.SCHEDULEINFOList.First().ISASYNCJOB = true;
            // The comma-joined task ids become the job's parameters, each matching a calc bill
            // saved in the loop above.
            schedule.SCHEDULEINFOList.First().Parameters = string.Join(",", mrpIds);
            schedule.Id = SequentialGuid.NewGuid().ToString();
            // Status is the zero value of ScheduleStatus, written as its numeric string (format
            // D).
            schedule.SCHEDULEINFOList.First().STATUS = default(ScheduleStatus).ToString("D");
            // Name and description come from the multilingual task fields; SetComputeStyle fills
            // FTaskNameML.
            schedule.Name = MFGBillUtil.GetValue<LocaleValue>(Model, "FTaskNameML");
            schedule.DESCRIPTION = MFGBillUtil.GetValue<LocaleValue>(Model, "FTaskDescriptionML");
            BusinessDataServiceHelper.Save(Context, schedule);
            WriteScheduleMrpLog(schedule.Name);
        }

        /// <summary>
        /// 写计划调度，间接生成MRP任务日志
        /// </summary>
        /// <param name="name"></param>
        private void WriteScheduleMrpLog(LocaleValue name)
        {
            // Writes one operation-log entry under the wizard form itself, with an empty primary
            // key, recording that the named job was created.
            FormMetadata md = MetaDataServiceHelper.Load(this.Context, "PLN_BATCHMRPCALCWIZARD") as FormMetadata;
            LogObject obj = new LogObject
            {
                pkValue = "",
                Description = string.Format(ResManager.LoadKDString("{0}已创建", "015098000013381", SubSystemType.MFG), name),
                OperateName = ResManager.LoadKDString("创建计划调度任务", "015098000013380", SubSystemType.MFG),
                ObjectTypeId = md.BusinessInfo.GetForm().Id,
                SubSystemId = md.BusinessInfo.GetForm().SubsysId,
                Environment = OperatingEnvironment.Web
            };
            LogServiceHelper.WriteLog(this.Context, obj);
        }

        /// <summary>
        /// 根据计划方案的需求组织和供应组织生成整体性检查参数
        /// </summary>
        /// <returns></returns>
        private OperateOption GetMaterialIdsByInDemand()
        {
            // Returns an option whose orgIds variable holds the demand and supply organisation of
            // every plan-area row of every selected scheme. An empty scheme entry returns the
            // option without that variable.
            OperateOption option = OperateOption.Create();
            List<long> orgIds = new List<long>();
            EntryEntity schemeEntity = this.Model.BillBusinessInfo.GetEntryEntity("FSchemeEntity");
            DynamicObjectCollection schemeCol = this.Model.GetEntityDataObject(schemeEntity);
            if (schemeCol.IsNullOrEmpty() || !schemeCol.IsCountGreaterThan(0))
            {
                return option;
            }

            // Loads full scheme objects because their plan-area rows are needed; ids are passed as
            // they are, including 0 for rows without a scheme.
            DynamicObject[] psObjs = this.LoadSchemeDatas(schemeCol.Select(o => o.GetDynamicObjectItemValue<long>("SchemeId_Id", 0)));
            foreach (DynamicObject psObj in psObjs)
            {
                PlanSchemaDataView psDataView = (PlanSchemaDataView)psObj;
                // Ids are appended without removing repeats, so an organisation that is both
                // demand and supply appears twice.
                orgIds.AddRange(psDataView.PlanAreaOptionList.Select(c => c.DemandOrgId_Id).ToList());
                orgIds.AddRange(psDataView.PlanAreaOptionList.Select(c => c.SupplyOrgId_Id).ToList());
            }
            option.SetVariableValue("orgIds", orgIds);
            return option;
        }
        #endregion

        #endregion ButtonClickEvents END

        #region Public Methods 公共方法

        /// <summary>
        /// 打开前进行产品授权验证
        /// </summary>
        /// <param name="e"></param>
        public override void PreOpenForm(PreOpenFormEventArgs e)
        {
            // The licence check runs after the base handler and before the form opens.
            base.PreOpenForm(e);

            // MRP客户端产品授权验证
            MFGLicenseVerifier.CheckViewOnlyOperation(e.Context);
        }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="e"></param>
        public override void OnInitialize(InitializeEventArgs e)
        {
            // Sends two warm-up jobs to background workers so the form opens without waiting for
            // them.
            base.OnInitialize(e);
            /////由于打开该界面的时候,初始化会将ug车间分类的数据提前加载到内存中,这样会保证快速显示,如果仍然会卡的话,可以考虑初始化的时候提示			
            if (!MFGToolsUtil.IsAcceleratedMfgData)
            {
                // The shared flag on MFGToolsUtil is set before queuing, so only the first opening
                // starts the acceleration job, even if that job fails; the callback sets the flag
                // again.
                MFGToolsUtil.IsAcceleratedMfgData = true;
                MainWorker.QuequeTask(Context, () =>
                {
                    try
                    {
                        MrpComputeServiceHelper.AccelerateMrpCompute(Context);
                    }
                    catch (Exception ex)
                    {
                        LoggerWithContext.Error(Context, "PLN", "IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm.WizardForm.BatchMrpComputeWizardPlugIn.OnInitialize,Call Method (AccelerateMrpCompute)", ex);
                    }
                }, result =>
                {
                    MFGToolsUtil.IsAcceleratedMfgData = true;
                });
            }

            // Queues the default BOM cache refresh on every opening. Its errors are logged inside
            // the job and again in the callback when the worker reports failure.
            MainWorker.QuequeTask(Context, () =>
            {
                try
                {
                    PLNCommonServiceHelper.PreRefreshDefBomCache(Context);
                }
                catch (Exception ex)
                {
                    LoggerWithContext.Error(Context, "PLN", "IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm.WizardForm.BatchMrpComputeWizardPlugIn.OnInitialize,Call Method (PreRefreshDefBomCache)", ex);
                }
            }, result =>
            {
                if (!result.Success && result.Exception != null)
                {
                    LoggerWithContext.Error(Context, "PLN", "IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm.WizardForm.BatchMrpComputeWizardPlugIn.OnInitialize,Call Method (PreRefreshDefBomCache)", result.Exception);
                }
            });

            //获取参数设置界面传过来的参数数据
            showOption = MFGBillUtil.GetParentFormSession<object>(View, "FormInputParam") as ShowMRPWizardOption;

            // Registers the handlers last. ButtonClick, WizardStepChanging and WizardStepChanged
            // look them up in the dictionaries filled here.
            AddStepChangingEventHandler();
            AddStepChangedEventHandler();
            AddButtonClickEventHandler();
        }

        /// <summary>
        /// Passes the view's business info to the model so both work from the same generated
        /// metadata.
        /// </summary>
        public override void OnSetBusinessInfo(SetBusinessInfoArgs e)
        {
            base.OnSetBusinessInfo(e);

            // 将View界面上自动生成的BusinessInfo重新Set到Model
            e.BillBusinessInfo = View.BillBusinessInfo;
            e.BusinessInfo = View.BusinessInfo;
        }

        /// <summary>
        /// Fills the scheme entry from the last saved batch before the data is bound.
        /// </summary>
        public override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            //初始化计划方案Entry使用最后一次保存的数据
            this.LoadLastSchemes();
        }

        /// <summary>
        /// Sets the starting layout of step one, then applies the scheme rules to the rows loaded
        /// in OnLoad.
        /// </summary>
        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            //高级设置面板
            this.View.GetControl<Panel>("FPanel2").Visible = true;
            //“创建调度任务”面板
            this.View.GetControl<Panel>("FPanel5").Visible = false;
            // “完成”界面
            this.View.GetControl<Button>("FFinish").Visible = false;

            //直接运算按钮
            this.View.GetControl<Button>("FBtnDireCalc").Visible = true;

            // 如果系统参数未启用优先级，默认不可用优先级计算按钮
            if (!MFGServiceHelper.GetSystemProfile<bool>(this.Context, this.Context.CurrentOrganizationInfo.ID, "MFG_PLNParam", "IsEnablePriority", false))
            {
                // Priority calculation stays disabled when the IsEnablePriority planning parameter
                // of the current organisation is off; the default is false.
                this.View.GetControl<Button>("FBtnCalcPriority").Enabled = false;
            }

            SetMRPEnable();
        }

        /// <summary>
        /// Dispatches by button key; a key without a registered handler runs only the base
        /// behaviour.
        /// </summary>
        public override void ButtonClick(ButtonClickEventArgs e)
        {
            base.ButtonClick(e);

            Action<ButtonClickEventArgs> func;
            if (_buttonClickEventHandlers.TryGetValue(e.Key, out func) && func != null)
            {
                func(e);
            }
        }

        public override void WizardStepChanging(WizardStepChangingEventArgs e)
        {
            base.WizardStepChanging(e);
            // The first step change has no old step and is ignored.
            if (e.OldWizardStep == null)
            {
                return;
            }

            Action<WizardStepChangingEventArgs> func;
            // The lookup key is the old step's container plus the direction, in the same {0}_{1}
            // form that AddStepChangingEventHandler uses. Only FPanelStep1 with direction 1 is
            // registered.
            string keyStepChangingKey = string.Format("{0}_{1}", e.OldWizardStep.ContainerKey, e.UpDownEnum);
            if (_stepChangingEventHandler.TryGetValue(keyStepChangingKey, out func) && func != null)
            {
                func(e);
            }
        }

        public override void WizardStepChanged(WizardStepChangedEventArgs e)
        {
            base.WizardStepChanged(e);

            Action<WizardStepChangedEventArgs> func;
            // Looks up the new step's container plus the direction, matching the keys added in
            // AddStepChangedEventHandler: FPanelStep2 with 1 and FPanelStep1 with 2.
            string keyStepChangedKey = string.Format("{0}_{1}", e.WizardStep.ContainerKey, e.UpDownEnum);
            if (_stepChangedEventHandler.TryGetValue(keyStepChangedKey, out func) && func != null)
            {
                func(e);
            }
        }

        public override void CustomEvents(CustomEventsArgs e)
        {
            base.CustomEvents(e);
        }

        /// <summary>
        /// Polled while the progress bar runs. It follows only the row at CurrentCalRow and ends
        /// the batch at 100 once an error was caught or every row has been processed.
        /// </summary>
        public override void OnQueryProgressValue(QueryProgressValueEventArgs e)
        {
            base.OnQueryProgressValue(e);

            // After any failure the bar goes to 100 and Finish is enabled. The error text is shown
            // once and then cleared, so later polls do not repeat it.
            if (this._catchThreadException)
            {
                e.Value = 100;
                this.View.GetControl<Button>("FFinish").Enabled = true;
                this.View.UpdateView("FFinish"); //若运算中发生异常，视图得手动刷新FINISH按钮的状态
                if (!string.IsNullOrWhiteSpace(this._errThrowMessage))
                {
                    View.ShowErrMessage(this._errThrowMessage);
                    this._errThrowMessage = string.Empty;
                }
            }
            else
            {
                // When all rows are done, status 3 is written to the header and Finish is enabled.
                if (this.CurrentCalRow == this.CurrentRowCount)
                {
                    e.Value = 100;
                    e.Caption = ResManager.LoadKDString("MRP计算完成，可以点击按钮进行结果查询！", "015098000002953", SubSystemType.MFG);
                    //设置状态为计算完成
                    this.Model.SetValue("FComputeStatus", 3.ToString());
                    View.GetControl<Button>("FFinish").Enabled = true;
                    this.View.UpdateView("FFinish");
                    return;
                }

                // A row without a task id has nothing to poll, so the shown value stays as it is.
                var computingCalcNo = MFGBillUtil.GetValue<string>(this.Model, "FMrpTaskId", this.CurrentCalRow);
                if (ObjectUtils.IsNullOrEmpty(computingCalcNo))
                {
                    return;
                }

                //获取计算进度
                IOperationResult result = MrpComputeServiceHelper.GetMrpProgressRate(this.Context, computingCalcNo);
                // The service's progress context is used first. Once RunMrp has stored a result
                // for the row, whatever context is available is set to 100 so the row shows as
                // complete.
                MrpProgressContext context = result.FuncResult as MrpProgressContext;
                if (_computeResult != null)
                {
                    context = context ?? _computeResult.FuncResult as MrpProgressContext;
                    if (context != null)
                    {
                        context.ProgressValue = 100M;
                    }
                }

                // Floors the progress and only moves it forward. Example: 37.8 shows as 37%; a
                // later 35.2 floors to 35, which is below 37, so it is skipped.
                if (context != null && Convert.ToInt32(Math.Floor(context.ProgressValue)) >= this.CurrentScheduleValue)
                {
                    this.CurrentScheduleValue = Convert.ToInt32(Math.Floor(context.ProgressValue));
                    this.Model.SetValue("FSchedule", string.Format("{0}%", this.CurrentScheduleValue), this.CurrentCalRow);
                    this.View.UpdateView("FSchedule", this.CurrentCalRow);
                }
            }
        }

        /// <summary>
        /// 新增分录行后设置默认值
        /// </summary>
        public override void AfterCreateNewEntryRow(CreateNewEntryEventArgs e)
        {
            base.AfterCreateNewEntryRow(e);
            // Runs only for scheme rows, and only when the new row is the last one, so inserted
            // rows keep their own number.
            if (String.Compare(e.Entity.Key, "FSchemeEntity", true) == 0)
            {
                var allSchemeEntities = this.Model.GetEntityDataObject(e.Entity);
                if (e.Row == allSchemeEntities.Count() - 1)
                {
                    //取最大序号 向10进整
                    var maxSeq = allSchemeEntities.Max(w => w.GetDynamicObjectItemValue("SeqNumber", 0));
                    // Takes the next multiple of ten above the largest sequence number. Example: a
                    // max of 23 gives ceiling(24/10) = 3, times 10 = 30; a max of 30 gives 40; a
                    // max of 0 gives 10.
                    var ceilingValue = (int)Math.Ceiling((decimal)(maxSeq + 1) / 10) * 10;
                    this.Model.SetValue("FSeqNumber", ceilingValue, e.Row);
                }
            }
        }

        /// <summary>
        /// 字段值已更改
        /// </summary>
        /// <param name="e"></param>
        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);
            // Only compute-style and scheme changes are handled here; other fields keep the base
            // behaviour.
            switch (e.Field.Key)
            {
                //计算方式变更
                case "FComputeStyle":
                    this.DataChanged_FComputeStyle(e);
                    break;
                //选择方案 设置MPS,MRP运算的开关
                case "FSchemeId":
                    this.DataChanged_FSchemeId(e);
                    break;
            }
        }

        /// <summary>
        /// 双击到MRPlog表
        /// </summary>
        /// <param name="e"></param>
        public override void EntityRowDoubleClick(EntityRowClickEventArgs e)
        {
            base.EntityRowDoubleClick(e);
            // Double-clicking the FQueryLog column opens the log of the current schedule row.
            if (e.ColKey.EqualsIgnoreCase("FQueryLog"))
            {
                this.ButtonClick_FQueryMrpLog();
            }
        }

        /// <summary>
        /// 计划方案按有权限的使用组织过滤
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);
            switch (e.FieldKey)
            {
                case "FSchemeId":
                    ((ListShowParameter)e.DynamicFormShowParameter).IsIsolationOrg = false;
                    // The lookup is not served from the UI cache, so the organisation filter below
                    // is built each time the list opens.
                    e.EnableUICache = false;
                    BusinessObject bizObject = new BusinessObject();
                    bizObject.Id = "PLN_PLANSCHEME";
                    // Gets the organisations where the user holds the given permission on plan
                    // schemes; the list is then limited to schemes used by those organisations.
                    List<long> orgIds = PermissionServiceHelper.GetPermissionOrg(this.Context, bizObject, "6e44119a58cb4a8e86f6c385e14a17ad");
                    string filter = string.Empty;
                    if (!ListUtils.IsEmpty(orgIds))
                    {
                        filter = string.Format(" FUSEORGID in ({0})", string.Join<long>(",", orgIds));
                    }
                    else
                    {
                        // If the user has no permitted organisation, the filter is always false,
                        // so the list is empty instead of unfiltered.
                        filter = " 1 = 0";
                    }
                    // Combines with an existing filter using "and", so the organisation filter
                    // narrows the list.
                    if (!string.IsNullOrWhiteSpace(e.ListFilterParameter.Filter))
                    {
                        if (!string.IsNullOrWhiteSpace(filter))
                        {
                            e.ListFilterParameter.Filter = "(" + e.ListFilterParameter.Filter + ") and " + filter;
                        }
                    }
                    else
                    {
                        e.ListFilterParameter.Filter = filter;
                    }
                    break;
            }
        }

        #endregion Public Methods END

        #region Private Methods 私有方法

        /// <summary>
        /// 单文档方式执行
        /// </summary>
        private void CalcSingle()
        {
            // Ends the chain when a failure was recorded or the row at CurrentCalRow has no scheme
            // id; in both cases no further rows are computed.
            if (this._catchThreadException || MFGBillUtil.GetValue<long>(this.Model, "FSchemeId2", this.CurrentCalRow) == 0)
            {
                return;
            }
            // Resets the row state before queuing: status 2, no result, no error and progress 0,
            // so OnQueryProgressValue starts this row from scratch.
            this.Model.SetValue("FComputeStatus2", 2.ToString(), this.CurrentCalRow);
            this._computeResult = null;
            this._catchThreadException = false;
            this.CurrentScheduleValue = 0;
            MainWorker.QuequeTask(this.View.Context, () =>
            {
                RunMrp();
            }, result =>
            {
                // Completion callback: a worker failure, or an error flagged inside RunMrp, marks
                // the row 4; otherwise the row gets 3. Either way the row shows 100% and a
                // view-log link.
                if (!result.Success || this._catchThreadException)
                {
                    _catchThreadException = true;
                    if (result.Exception != null)
                    {
                        LoggerWithContext.Error(Context, "PLN", "IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm.BatchMrpComputeWizardPlugIn,Call Method (ButtonClick_FNext)", result.Exception);
                        string errmsg = ResManager.LoadKDString("计算出现错误,请查看日志...", "015098000002952", SubSystemType.MFG);
                        // Picks the message the same way as RunMrp: the exception two levels down
                        // when there is one, otherwise the generic text.
                        if (result.Exception.InnerException != null && result.Exception.InnerException.InnerException != null)
                        {
                            errmsg = result.Exception.InnerException.InnerException.Message;
                        }
                        _errThrowMessage = errmsg;
                    }
                    this.Model.SetValue("FComputeStatus2", 4.ToString(), this.CurrentCalRow);
                }
                else
                {
                    this.Model.SetValue("FComputeStatus2", 3.ToString(), this.CurrentCalRow);
                }

                // Labels the log cell and colours it blue so it looks like a link; double-clicking
                // it calls ButtonClick_FQueryMrpLog.
                this.Model.SetValue("FQueryLog", ResManager.LoadKDString("查看", "015098000017604", SubSystemType.MFG), this.CurrentCalRow);
                this.View.GetControl<EntryGrid>("FScheduleEntity").SetForecolor("FQueryLog", "#0000FF", this.CurrentCalRow);
                this.Model.SetValue("FSchedule", "100%", this.CurrentCalRow);
                this.View.UpdateView("FComputeStatus2", this.CurrentCalRow);
                this.View.UpdateView("FQueryLog", this.CurrentCalRow);
                this.View.UpdateView("FSchedule", this.CurrentCalRow);
                // Moves to the next row and recurses from the callback, so rows run one after
                // another. After a failure the recursive call returns at once.
                this.CurrentCalRow++;
                this.CalcSingle();
            });
        }

        /// <summary>
        /// 获取schemeLst
        /// </summary>
        /// <returns></returns>
        private List<Tuple<int, long, string, string, string>> GetSchemeLst()
        {
            // Builds one tuple per scheme row: sequence number, scheme id, and the MPS, MRP and
            // only-uncalculated-sales-order flags as "1"/"0" strings, the same form
            // LoadLastSchemes reads back.
            var schemeLst = new List<Tuple<int, long, string, string, string>>();
            EntryEntity schemeEntity = this.Model.BillBusinessInfo.GetEntryEntity("FSchemeEntity");
            var schemeCol = this.Model.GetEntityDataObject(schemeEntity);
            foreach (DynamicObject item in schemeCol)
            {
                var schemeId = item.GetDynamicObjectItemValue("SchemeId_Id", 0L);
                var ismps = item.GetDynamicObjectItemValue("IsMpsPlan", false) ? "1" : "0";
                var ismrp = item.GetDynamicObjectItemValue("IsMrpPlan", false) ? "1" : "0";
                var isOnlyShowUnCalcSO = item.GetDynamicObjectItemValue("IsOnlyShowUnCalcSO", false) ? "1" : "0";
                schemeLst.Add(new Tuple<int, long, string, string, string>(item.GetDynamicObjectItemValue("SeqNumber", 0),
                    item.GetDynamicObjectItemValue("SchemeId_Id", 0L), ismps, ismrp, isOnlyShowUnCalcSO));
            }
            return schemeLst;
        }

        /// <summary>
        /// 按计划方案的需求来源取销售订单和预测单分录数据
        /// </summary>
        /// <param name="psDataView"></param>
        /// <returns></returns>
        private List<DynamicObject> GetDataByWriteOffResult(PlanSchemaDataView psDataView, int rowIndex)
        {
            // Selected demand-source options of form type 2 drive the sales order lookup; those of
            // form type 1 drive the forecast lookup.
            var stkFormType = psDataView.DSOptionList.Where(c => c.IsSelect && c.FormType == "2").Select(c => (object)c);
            var demandOrgIds = psDataView.PlanAreaOptionList.Select(c => c.DemandOrgId_Id).ToList();
            var supplyOrgIds = psDataView.PlanAreaOptionList.Select(c => c.SupplyOrgId_Id).ToList();
            var otherFormType = psDataView.DSOptionList.Where(c => c.IsSelect && c.FormType == "1").Select(c => (object)c);
            bool isPlnMO = false;
            var isMrpPlan = MFGBillUtil.GetValue<bool>(this.Model, "FIsMrpPlan2", rowIndex);
            var isMpsPlan = MFGBillUtil.GetValue<bool>(this.Model, "FIsMpsPlan2", rowIndex);
            // When the row computes MPS only, isPlnMO is passed as true to both lookups.
            if (!isMrpPlan && isMpsPlan)
            {
                isPlnMO = true;
            }
            // Both services return entry ids in fentryid; a null result leaves the matching list
            // empty.
            var sso = MrpWizardServiceHelper.GetSoEntryIdByFilter(this.Context, stkFormType.ToList(), demandOrgIds, supplyOrgIds, isPlnMO, true);
            var fso = MrpWizardServiceHelper.GetFoEntryIdByFilter(this.Context, otherFormType.ToList(), demandOrgIds, isPlnMO, true);
            List<long> saleoutIds = new List<long>();
            List<long> forIds = new List<long>();
            if (sso != null)
            {
                saleoutIds = sso.Select(c => Convert.ToInt64(c["fentryid"])).ToList();
            }
            if (fso != null)
            {
                forIds = fso.Select(c => Convert.ToInt64(c["fentryid"])).ToList();
            }
            var result = new List<DynamicObject>();
            // Passes the entry ids as a distinct integer table joined to the sales order entry id,
            // so each entry is read once.
            if (saleoutIds != null && saleoutIds.Count > 0)
            {
                var queryParam = new QueryBuilderParemeter
                {
                    FormId = "SAL_SaleOrder",
                    SelectItems = SelectorItemInfo.CreateItems(
                        "FID as FId",
                        "FOBJECTTYPEID as FFormId",
                        "FBillNo as FBillNo",
                        "FMaterialId as FMaterialId",
                        "FSaleOrderEntry_FEntryId as FEntryId",
                        "FSaleOrderEntry_FSeq as FSeq",
                        "FBomId as FBomId",
                        "FSaleOrgId as FDemandOrgId"
                    ),
                    ExtJoinTables =
                     {
                        new ExtJoinTableDescription
                            {
                                // The split function turns the id parameter into a table aliased
                                // sp, whose FId is matched against the entry key.
                                TableName = "table(fn_StrSplit(@spPKValue,',',1))",
                                TableNameAs = "sp",
                                FieldName = "FId",
                                ScourceKey = "FSaleOrderEntry_FEntryId"
                            }
                     },
                    SqlParams =
                        {
                            new SqlParam(
                                "@spPKValue",
                                Kingdee.BOS.KDDbType.udt_inttable,
                                saleoutIds.Distinct().ToArray())
                        }
                };
                // Columns are aliased to shared names (FId, FFormId, FBillNo, FEntryId, FSeq,
                // FMaterialId, FBomId, FDemandOrgId), so GenerateMrpDataObject reads sales orders
                // and forecasts the same way.
                result.AddRange(QueryServiceHelper.GetDynamicObjectCollection(this.View.Context, queryParam).Select(c => c).ToList());
            }
            if (forIds != null && forIds.Count > 0)
            {
                var queryParamPln = new QueryBuilderParemeter
                {
                    FormId = "PLN_FORECAST",
                    SelectItems = SelectorItemInfo.CreateItems(
                    "FID as FId",
                    "FFORMID as FFormId",
                    "FBillNo as FBillNo",
                    "FMaterialID as FMaterialId",
                    "FEntity_FEntryId as FEntryId",
                    "FEntity_FSeq as FSeq",
                    "FBomID as FBomId",
                    "FForeOrgId as FDemandOrgId"
                ),
                    ExtJoinTables =
                     {
                        new ExtJoinTableDescription
                            {
                                TableName = "table(fn_StrSplit(@spPKValue,',',1))",
                                TableNameAs = "sp",
                                FieldName = "FId",
                                ScourceKey = "FEntity_FEntryId"
                            }
                     },
                    SqlParams =
                        {
                            new SqlParam(
                                "@spPKValue",
                                Kingdee.BOS.KDDbType.udt_inttable,
                                forIds.Distinct().ToArray())
                        }
                };
                result.AddRange(QueryServiceHelper.GetDynamicObjectCollection(this.View.Context, queryParamPln).Select(c => c).ToList());
            }
            return result;
        }

        /// <summary>
        /// 批量计算 生成需求数据 全部写死成只运算客户订单和生产预测
        /// </summary>
        /// <param name="rowIndex"></param>
        /// <returns></returns>
        private MrpCalcBillView GenerateMrpDataObject(int rowIndex)
        {
            // Builds the calc bill for one schedule row from that row's fields;
            // CreateMrpScheduleTask saves it and RunMrp computes it.
            var schemeId = MFGBillUtil.GetValue<long>(this.Model, "FSchemeId2", rowIndex);
            FormMetadata md = MetaDataServiceHelper.GetFormMetaData(this.Context, "PLN_MRPCALCBILL");
            var orderView = new MrpCalcBillView(new DynamicObject(md.BusinessInfo.GetDynamicObjectType()))
            {
                // The bill id is the row's MrpTaskId, the same value OnQueryProgressValue polls
                // and the job lists in its parameters. The context is serialized and stored as
                // bytes in ContextXml.
                Id = MFGBillUtil.GetValue<string>(Model, "FMrpTaskId", rowIndex),
                FFormId = "PLN_MRPCALCBILL",
                BillNo = MFGBillUtil.GetValue<string>(Model, "FCalcBillNo", rowIndex),
                EndDate = new DateTime?(MFGBillUtil.GetValue<DateTime>(Model, "FEndDate", rowIndex)),
                IsMpsPlan = MFGBillUtil.GetValue<bool>(Model, "FIsMpsPlan2", rowIndex),
                IsMrpPlan = MFGBillUtil.GetValue<bool>(Model, "FIsMrpPlan2", rowIndex),
                PlanSchemaId_Id = schemeId,
                ContextXml = System.Text.Encoding.Default.GetBytes(KDObjectConverter.SerializeObject(this.Context))
            };
            Dictionary<long, DynamicObject[]> orderType2bills = new Dictionary<long, DynamicObject[]>();
            //取未确认的客户订单
            IGrouping<long, DynamicObject> psDataObj;
            // A scheme not cached by CacheSchemeObjs yields the bill with no demand rows.
            if (!schemeDic.TryGetValue(schemeId, out psDataObj)) return orderView;
            PlanSchemaDataView psDataView = (PlanSchemaDataView)psDataObj.FirstOrDefault();
            // Demand rows are added only when the scheme has a selected demand source of form type
            // 3. The rows themselves come from the type 1 and type 2 lookups in
            // GetDataByWriteOffResult.
            var soData = psDataView.DSOptionList.Where(c => c.IsSelect && (c.FormType == "3"));
            if (soData.ToList().Count > 0)
            {
                // Each sales order or forecast entry becomes one compute-data row, linked back to
                // its bill, entry, sequence, material, BOM and demand organisation.
                var undataList = GetDataByWriteOffResult(psDataView, rowIndex);
                foreach (var item in undataList)
                {
                    var row = orderView.ComputeDataList.AddNew();
                    row.RelationBillNo = item.GetDynamicObjectItemValue<string>("FBillNo", null);
                    row.RelationEntryId = item.GetDynamicObjectItemValue<string>("FEntryId", null);
                    row.RelationEntrySeq = item.GetDynamicObjectItemValue<long>("FSeq", 0);
                    row.RelationFormId_Id = item.GetDynamicObjectItemValue<string>("FFormId");
                    row.RelationInterId = item.GetDynamicObjectItemValue<string>("FId");
                    row.RelationMaterialId_Id = item.GetDynamicObjectItemValue<long>("FMaterialId", 0);
                    row.BomId_Id = item.GetDynamicObjectItemValue<long>("FBomId", 0);
                    row.DemandOrgId_Id = item.GetDynamicObjectItemValue<long>("FDemandOrgId", 0);
                }
            }
            return orderView;
        }
        #region 取计划调度任务中的单据编码
        /// <summary>
        /// 取编码规则
        /// </summary>
        /// <returns></returns>
        private Dictionary<long, string> GetComputeNoByCodeRule(DynamicObjectCollection schemeCol)
        {
            // Rows with MRP ticked get MRP bill numbers even when MPS is also ticked; rows with
            // only MPS ticked get numbers from the other coding rule.
            var mrpSchemes = schemeCol.Where(o => o.GetDynamicObjectItemValue("IsMrpPlan", false));//保存MRP运算单的方案
            var mpsSchemes = schemeCol.Where(o => o.GetDynamicObjectItemValue("IsMpsPlan", false) && !o.GetDynamicObjectItemValue("IsMrpPlan", false));//保存MPS运算单的方案
            var schemeBillNoDic = new Dictionary<long, string>();
            // The same parameters go to the bill-number service for both groups.
            var paraDynamicObjs = new Dictionary<string, object>
                        {
                            { "CodeTime", 0},
                            { "UpdateMaxNum", 1}
                        };
            FormMetadata md = MetaDataServiceHelper.GetFormMetaData(this.Context, "PLN_MRPCALCBILL");
            if (!mrpSchemes.IsNullOrEmpty() && mrpSchemes.Count() > 0)
            {
                List<DynamicObject> mrpBillObj = new List<DynamicObject>();
                foreach (var obj in mrpSchemes)
                {
                    // Passes one empty calc bill per scheme, carrying only the plan scheme, to the
                    // number service.
                    DynamicObject dy = new DynamicObject(md.BusinessInfo.GetDynamicObjectType());
                    dy["PlanSchemaId"] = obj["SchemeId"];
                    mrpBillObj.Add(dy);
                }
                var mrpBillNoLst = new List<string>();
                mrpBillNoLst.AddRange(BusinessDataServiceHelper.GetBillNo(this.Context, "PLN_MRPCALCBILL", mrpBillObj.ToArray(),
                    paraDynamicObjs, "7d6831e4597e4e5aaaabb590145c6dce").Select(o => o.BillNo));

                // Pairs the numbers with schemes by position, in the order the bills were passed.
                // Dictionary.Add throws on a repeated scheme id; step one's validation rejects
                // repeated schemes before this runs.
                int index = 0;
                mrpSchemes.ToList().ForEach(item =>
                {
                    schemeBillNoDic.Add(item.GetDynamicObjectItemValue("SchemeId_Id", 0L), mrpBillNoLst[index++]);
                });
            }
            if (!mpsSchemes.IsNullOrEmpty() && mpsSchemes.Count() > 0)
            {
                List<DynamicObject> mpsBillObj = new List<DynamicObject>();
                foreach (var obj in mpsSchemes)
                {
                    DynamicObject dy = new DynamicObject(md.BusinessInfo.GetDynamicObjectType());
                    dy["PlanSchemaId"] = obj["SchemeId"];
                    mpsBillObj.Add(dy);
                }
                var mpsBillNoLst = new List<string>();
                mpsBillNoLst.AddRange(BusinessDataServiceHelper.GetBillNo(this.Context, "PLN_MRPCALCBILL", mpsBillObj.ToArray(),
                    paraDynamicObjs, "a31d096c902a4fc3b8c19784b40f7f52").Select(o => o.BillNo));
                int index = 0;
                mpsSchemes.ToList().ForEach(item =>
                {
                    schemeBillNoDic.Add(item.GetDynamicObjectItemValue("SchemeId_Id", 0L), mpsBillNoLst[index++]);
                });
            }
            return schemeBillNoDic;
        }

        /// <summary>
        /// 根据运算周期设置运算的结果时长
        /// </summary>
        /// <param name="schemeCol">计划方案分录集合</param>
        /// <returns></returns>
        private Dictionary<long, DateTime> GetEndTimeDic(DynamicObjectCollection schemeCol)
        {
            // Maps each scheme row's id to the end date from GetEndTime; like
            // GetComputeNoByCodeRule, it relies on scheme ids being unique.
            var schemeEndTimeDic = new Dictionary<long, DateTime>();
            schemeCol.ToList().ForEach(item =>
            {
                var singlrplanschemadataview = item["SchemeId"] as DynamicObject;
                schemeEndTimeDic.Add(item.GetDynamicObjectItemValue("SchemeId_Id", 0L), GetEndTime(singlrplanschemadataview));
            });
            return schemeEndTimeDic;
        }

        /// <summary>
        /// 根据运算周期和时间单位计算需求截至时间
        /// </summary>
        /// <param name="shemaData">计划方案单</param>
        /// <returns></returns>
        private DateTime GetEndTime(DynamicObject shemaData)
        {
            // The end date is the system date plus the plan horizon in its unit; a horizon of 0 or
            // an unknown unit returns the system date. Example: horizon 3 with unit W gives the
            // system date + 21 days; 2 with unit M gives two months later.
            DateTime sysDate = MFGServiceHelper.GetSysDate(this.Context);
            var planHorizon = ((PlanSchemaDataView)shemaData).PlanHorizon;
            if (planHorizon != 0)
            {
                string unit = ((PlanSchemaDataView)shemaData).PHTimeUnit;
                switch (unit)
                {
                    case "D":
                        sysDate = sysDate.AddDays(planHorizon);
                        break;
                    case "M":
                        sysDate = sysDate.AddMonths(Convert.ToInt32(planHorizon));
                        break;
                    case "W":
                        sysDate = sysDate.AddDays(7 * planHorizon);
                        break;
                    case "Y":
                        sysDate = sysDate.AddYears(Convert.ToInt32(planHorizon));
                        break;
                }
            }
            return sysDate;
        }

        /// <summary>
        /// 按同名属性从源分录取值
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        private object GetFieldValueCallback(GetFieldValueCallbackParam param)
        {
            // Copy callback for FromDataSource: each target property takes the source property of
            // the same name, or null when there is none.
            string propertyName = param.TargetProperty.Name;
            if (param.SourceProperty != null && param.SourceDataEntity != null)
            {
                return param.SourceProperty.GetValue(param.SourceDataEntity);
            }
            return null;
        }
        #endregion 取计划调度任务中的单据编码

        /// <summary>
        /// 添加步骤切换事件处理程序
        /// </summary>
        private void AddStepChangingEventHandler()
        {
            // Only leaving FPanelStep1 forward (direction 1) is validated.
            this.AddStepChangingEventHandler("FPanelStep1", this.StepChanging_FPanelStep1);
        }

        /// <summary>
        /// 添加步骤切换事件处理程序
        /// </summary>
        private void AddStepChangingEventHandler(string stepKey, Action<WizardStepChangingEventArgs> func, int stepDirection = 1)
        {
            // AddOrUpdate keeps the handler already stored when a key repeats, so the first
            // registration wins.
            _stepChangingEventHandler.AddOrUpdate(string.Format("{0}_{1}", stepKey, stepDirection), func, (string key, Action<WizardStepChangingEventArgs> instance) => { return instance; });
        }

        /// <summary>
        /// 添加步骤切换事件处理程序
        /// </summary>
        private void AddStepChangedEventHandler()
        {
            // Entering FPanelStep2 with direction 1 and returning to FPanelStep1 with direction 2
            // both reset the Next caption and the step layout.
            this.AddStepChangedEventHandler("FPanelStep2", this.StepChanged_FPanelStep2_Down, 1);
            this.AddStepChangedEventHandler("FPanelStep1", this.StepChanged_FPanelStep1_Up, 2);
        }

        /// <summary>
        /// 添加步骤切换事件处理程序
        /// </summary>
        private void AddStepChangedEventHandler(string stepKey, Action<WizardStepChangedEventArgs> func, int stepDirection = 1)
        {
            _stepChangedEventHandler.AddOrUpdate(string.Format("{0}_{1}", stepKey, stepDirection), func, (string key, Action<WizardStepChangedEventArgs> instance) => { return instance; });
        }

        /// <summary>
        /// 添加按钮点击事件处理器
        /// </summary>
        private void AddButtonClickEventHandler()
        {
            // FQueryMrpLog is not registered here; EntityRowDoubleClick reaches it.
            AddButtonClickEventHandler("FBtnBomNestCheck", ButtonClick_FBtnBomNestCheck);
            AddButtonClickEventHandler("FNext", ButtonClick_FNext);
            AddButtonClickEventHandler("FBtnCalcPriority", ButtonClick_FBtnCalcPriority);
            AddButtonClickEventHandler("FBtnDireCalc", ButtonClick_FBtnDireCalc);
            AddButtonClickEventHandler("FAdvScheduleOpt", ButtonClick_FAdvScheduleOpt);
            AddButtonClickEventHandler("FClearMrpCache", ButtonClick_FClearMrpCache);
            AddButtonClickEventHandler("FPrevious", ButtonClick_FPrevious);
        }

        /// <summary>
        /// 添加按钮点击事件处理器
        /// </summary>
        protected void AddButtonClickEventHandler(string eventKey, Action<ButtonClickEventArgs> func)
        {
            // Follows the same first-registration-wins rule as the step handlers, so registering
            // an existing key again does not replace its handler.
            _buttonClickEventHandlers.AddOrUpdate(eventKey, func, (string key, Action<ButtonClickEventArgs> instance) => { return instance; });
        }

        /// <summary>
        /// 初始化计划方案Entry使用最后一次保存的数据
        /// </summary>
        private void LoadLastSchemes()
        {
            // Reads the rows that the previous run's FNext saved under the BatchMRP key; if none
            // were saved, the entry keeps its default rows.
            DynamicObjectCollection mrpDefaultSchemeDy = PlanSchemaServiceHelper.GetMrpDefaultSchemeId4Batch(this.Context, "BatchMRP");
            if (!mrpDefaultSchemeDy.IsNullOrEmpty() && mrpDefaultSchemeDy.IsCountGreaterThan(0))
            {
                EntryEntity entity = this.Model.BillBusinessInfo.GetEntryEntity("FSchemeEntity");
                DynamicObjectType dyType = entity.DynamicObjectType;
                //获取分录
                var schemeCol = this.Model.GetEntityDataObject(entity);
                // Clears the existing rows so the saved list replaces them instead of adding to
                // them.
                schemeCol.Clear();
                foreach (DynamicObject item in mrpDefaultSchemeDy)
                {
                    DynamicObject newRow = dyType.CreateInstance() as DynamicObject;
                    newRow["SchemeId_Id"] = item["FSCHEMEID"];
                    newRow["SeqNumber"] = item["FSEQNUMBER"];
                    // GetSchemeLst stored the flags as '1'/'0'; any value other than '1' reads as
                    // false.
                    newRow["IsMpsPlan"] = '1'.Equals(Convert.ToChar(item["FISMPSPLAN"]));
                    newRow["IsMrpPlan"] = '1'.Equals(Convert.ToChar(item["FISMRPPLAN"]));
                    newRow["IsOnlyShowUnCalcSO"] = '1'.Equals(Convert.ToChar(item["FISONLYSHOWUNCALCSO"]));
                    schemeCol.Add(newRow);
                }
                // 加载引用基础资料对象数据
                DBServiceHelper.LoadReferenceObject(this.Context, schemeCol.ToArray(), schemeCol.FirstOrDefault().DynamicObjectType, false);
                // 更新视图
                View.UpdateView("FSchemeEntity");
            }
        }

        /// <summary>
        /// 加载计划方案对象
        /// </summary>
        /// <param name="pkIds">计划方案Id清单</param>
        /// <returns>计划方案对象清单</returns>
        private DynamicObject[] LoadSchemeDatas(IEnumerable<long> pkIds)
        {
            // Loads complete plan scheme objects, unlike the field subset that SetMRPEnable and
            // SetIsMpsOrMrpPlan use.
            object[] primaryKeyValues = pkIds.Select(o => (object)o).ToArray();
            var psFormMd = MetaDataServiceHelper.Load(this.Context, "PLN_PLANSCHEME") as FormMetadata;
            return BusinessDataServiceHelper.Load(this.Context, primaryKeyValues,
                psFormMd.BusinessInfo.GetDynamicObjectType());
        }

        /// <summary>
        /// 计算方式变化事件
        /// </summary>
        /// <param name="e"></param>
        private void DataChanged_FComputeStyle(DataChangedEventArgs e)
        {
            // Compares string forms, so setting the same value again does not redo the layout.
            if (string.Compare(e.NewValue.ToString(), e.OldValue.ToString()) == 0)
                return;

            this.SetComputeStyle(Convert.ToInt32(e.NewValue));
        }

        private void DataChanged_FSchemeId(DataChangedEventArgs e)
        {
            if (string.Compare(Convert.ToString(e.NewValue), Convert.ToString(e.OldValue)) == 0)
                return;

            // The new scheme id sets the MPS/MRP flags of the current scheme row; 0, a cleared
            // scheme, leaves them unchanged.
            this.SetIsMpsOrMrpPlan(Convert.ToInt32(e.NewValue));
        }

        /// <summary>
        /// 设置计算方式关联的界面元素
        /// </summary>
        /// <param name="iComputeStyle"></param>
        private void SetComputeStyle(int iComputeStyle)
        {
            // Immediate mode (1) labels Next as start-calculation; scheduled mode labels it
            // create-schedule.
            this.View.GetControl<Button>("FNext").Text =
                (iComputeStyle == 1) ? ResManager.LoadKDString("开始计算", "015098000002965", SubSystemType.MFG) :
                ResManager.LoadKDString("创建调度", "015098000002966", SubSystemType.MFG);

            //使用排程集成，需要开启高级选项，以便用户选择调度时间
            this.View.GetControl<Button>("FNext").SetEnabled(KEY_STYLEMANAGER_POLICY, true);
            this.View.GetControl<Panel>("FPanel2").Visible = this._advSchedulePanelVisible;
            // The advanced-options button works only in scheduled mode, where the execute interval
            // is also enabled.
            this.View.StyleManager.SetEnabled("FAdvScheduleOpt", null, iComputeStyle != 1);
            if (iComputeStyle != 1)
            {
                this.View.StyleManager.SetEnabled("FExecuteInterval", null, true);
            }

            // Builds the task names from the first schedule row's bill number, once per locale id
            // and once in the current language.
            object calcBillNo = this.Model.GetValue("FCalcBillNo", 0);
            LocaleValue taskNameLv = new LocaleValue();
            taskNameLv[2052] = string.Format("计划调度任务--{0}", calcBillNo);
            taskNameLv[1033] = string.Format("Plan Scheduled Task - {0}", calcBillNo);
            taskNameLv[3076] = string.Format("計劃調度任務--{0}", calcBillNo);
            this.Model.SetValue("FTaskNameML", taskNameLv);
            this.Model.SetValue("FTaskName", string.Format(ResManager.LoadKDString("计划调度任务--{0}", "015098000002967", SubSystemType.MFG), calcBillNo));
        }

        /// <summary>
        /// 根据方案Id设置MPS和MRP按钮的开关
        /// </summary>
        private void SetIsMpsOrMrpPlan(long schemeId)
        {
            if (schemeId == 0)
                return;

            // Applies the same rules as SetMRPEnable, but only to the current scheme row and with
            // a single uncached load.
            int rowIndex = this.View.Model.GetEntryCurrentRowIndex("FSchemeEntity");

            FormMetadata psFormMd = (FormMetadata)MetaDataServiceHelper.Load(this.Context, "PLN_PLANSCHEME");
            List<string> selectorFields = new List<string> { "FID", "FDSIsSelect", "FDSFormType", "FIsMPSOnly", "FIsMRPOnly" };
            var g5 = psFormMd.BusinessInfo.GetSubBusinessInfo(selectorFields);
            DynamicObjectType schemaType = g5.GetDynamicObjectType();
            var psDataView = BusinessDataServiceHelper.LoadSingle(this.Context, schemeId, schemaType);

            if (((PlanSchemaDataView)psDataView).OtherOptionList.First().IsMPSOnly)
            {
                this.View.Model.SetValue("FIsMpsPlan", true, rowIndex);
                this.View.GetFieldEditor("FIsMpsPlan", rowIndex).SetEnabled("", false);
                this.View.Model.SetValue("FIsMrpPlan", false, rowIndex);
                this.View.GetFieldEditor("FIsMrpPlan", rowIndex).SetEnabled("", false);
            }
            else if (((PlanSchemaDataView)psDataView).OtherOptionList.First().IsMRPOnly)
            {
                this.View.Model.SetValue("FIsMrpPlan", true, rowIndex);
                this.View.GetFieldEditor("FIsMrpPlan", rowIndex).SetEnabled("", false); this.View.Model.SetValue("FIsMpsPlan", false, rowIndex);
                this.View.GetFieldEditor("FIsMpsPlan", rowIndex).SetEnabled("", false);
            }
            else
            {
                var dsOption = ((PlanSchemaDataView)psDataView).DSOptionList;
                var selectDs = dsOption.Where(c => c.FormType == "5" && c.IsSelect);
                if (selectDs.ToList().Count > 0)
                {
                    this.View.Model.SetValue("FIsMrpPlan", true, rowIndex);
                    this.View.Model.SetValue("FIsMpsPlan", false, rowIndex);
                    this.View.GetFieldEditor("FIsMrpPlan", rowIndex).SetEnabled("", true);
                    this.View.GetFieldEditor("FIsMpsPlan", rowIndex).SetEnabled("", true);
                }
                else
                {
                    this.View.GetFieldEditor("FIsMrpPlan", rowIndex).SetEnabled("", true);
                    this.View.Model.SetValue("FIsMrpPlan", true, rowIndex);
                    this.View.GetFieldEditor("FIsMpsPlan", rowIndex).SetEnabled("", true);
                    this.View.Model.SetValue("FIsMpsPlan", true, rowIndex);
                }
            }
        }
        #endregion 私有方法 END

        #region 多线程计算步骤切换
        /// <summary>
        /// 步骤1切换前
        /// </summary>
        /// <param name="e"></param>
        private void StepChanging_FPanelStep1(WizardStepChangingEventArgs e)
        {
            // Checks all rows before showing anything, so the user sees every problem at once.
            List<string> errorMsgLst = new List<string>();

            #region 方案界面数据校验
            DynamicObjectCollection schemeCol = this.Model.DataObject.GetDynamicObjectItemValue<DynamicObjectCollection>("SchemeEntity", null);
            List<long> schemeLst = new List<long>();
            foreach (DynamicObject item in schemeCol)
            {
                var seq = item.GetDynamicObjectItemValue("SeqNumber", 0);
                var schemeId = item.GetDynamicObjectItemValue("SchemeId_Id", 0L);
                // A row without a scheme is reported and skipped in the repeat check; a repeated
                // scheme is reported from its second occurrence on.
                if (schemeId == 0)
                {
                    errorMsgLst.Add(string.Format(ResManager.LoadKDString("序号[{0}]计划方案不能为空!", "015098000017605", SubSystemType.MFG), seq));
                }
                else if (schemeLst.Contains(schemeId))
                {
                    errorMsgLst.Add(string.Format(ResManager.LoadKDString("序号[{0}]计划方案不能重复!", "015098000017653", SubSystemType.MFG), seq));
                }
                else
                {
                    schemeLst.Add(schemeId);
                }
                // Each row must tick at least one of MPS and MRP.
                if (!item.GetDynamicObjectItemValue("IsMpsPlan", false) && !item.GetDynamicObjectItemValue("IsMrpPlan", false))
                {
                    errorMsgLst.Add(string.Format(ResManager.LoadKDString("序号[{0}]请至少勾选MRP计划或MPS计划!", "015098000017606", SubSystemType.MFG), seq));
                }
            }
            #endregion

            if (errorMsgLst.IsCountGreaterThan(0))
            {
                e.Cancel = true;
                // Numbers the messages from 1 and joins them with line breaks. Example: two errors
                // show as 1、… and 2、… on separate lines.
                int iRow = 1;
                this.View.ShowErrMessage(string.Join("\r\n", errorMsgLst.Select(o => (iRow++) + "、" + o)));
                return;
            }
            else
            {
                // On valid input, Finish is shown and direct calculation hidden for step two;
                // AutoSetNextButtonText reverses this when the user goes back.
                View.GetControl<Button>("FFinish").Visible = true;
                View.GetControl<Button>("FBtnDireCalc").Visible = false;
            }
        }
        #endregion 多线程计算步骤切换 END

        #region 新向导-创建调度
        /// <summary>
        /// 面板步骤2完成
        /// </summary>
        /// <param name="e"></param>
        private void StepChanged_FPanelStep2_Down(WizardStepChangedEventArgs e)
        {
            this.AutoSetNextButtonText(e.WizardStep.ContainerKey);
        }

        /// <summary>
        /// 前往步骤
        /// </summary>
        /// <param name="e"></param>
        private void StepChanged_FPanelStep1_Up(WizardStepChangedEventArgs e)
        {
            this.AutoSetNextButtonText(e.WizardStep.ContainerKey);
        }

        /// <summary>
        /// 自动设置下一步按钮名称
        /// </summary>
        /// <param name="stepContainerKey">步骤面板对应的关键字</param>
        private void AutoSetNextButtonText(string stepContainerKey)
        {
            // Returning to step one restores the step-one caption and buttons.
            if (stepContainerKey.EqualsIgnoreCase("FPanelStep1"))
            {
                View.GetControl<Button>("FNext").Text = ResManager.LoadKDString("下一步", "015098000002964", SubSystemType.MFG);
                View.GetControl<Button>("FFinish").Visible = false;
                View.GetControl<Button>("FBtnDireCalc").Visible = true;
            }
            else
            {
                // Entering step two runs these calls in order. The schedule entry is copied from
                // the sorted scheme rows, and CacheSchemeObjs reads its scheme ids from that
                // schedule entry.
                Field field = View.BillBusinessInfo.GetField("FComputeStyle");
                this.SetComputeStyle(Convert.ToInt32(field.DynamicProperty.GetValue(Model.DataObject)));

                //根据优先级对计划方案排序生成表体
                this.SortSchemeEntry();

                //生成计划调度任务分录
                this.CreateScheduleEntry();

                this.CacheSchemeObjs();
            }
        }

        /// <summary>
        /// 根据优先级对计划方案排序生成表体
        /// </summary>
        private void SortSchemeEntry()
        {
            var schemeCol = this.Model.DataObject.GetDynamicObjectItemValue<DynamicObjectCollection>("SchemeEntity", null);
            if (schemeCol.IsNullOrEmpty() || !schemeCol.IsCountGreaterThan(0))
            {
                return;
            }

            // OrderBy is stable, so rows with equal sequence numbers keep their current order.
            List<DynamicObject> sortList = schemeCol.OrderBy(o => o.GetDynamicObjectItemValue("SeqNumber", 0)).ToList();
            schemeCol.Clear();

            sortList.ForEach(item =>
            {
                schemeCol.Add(item);
            });

            View.UpdateView("FSchemeEntity");
        }

        /// <summary>
        /// 生成计划调度任务分录集合
        /// </summary>
        private void CreateScheduleEntry()
        {
            // Runs each time step two is entered and assigns new bill numbers, end dates and task
            // ids to the rows it copies.
            var schemeCol = this.Model.DataObject.GetDynamicObjectItemValue<DynamicObjectCollection>("SchemeEntity", null);
            if (schemeCol.IsNullOrEmpty() || !schemeCol.IsCountGreaterThan(0))
            {
                return;
            }
            EntryEntity entity = this.Model.BillBusinessInfo.GetEntryEntity("FScheduleEntity");
            //获取分录
            var scheduleCol = this.Model.GetEntityDataObject(entity);
            //按方案生成分录
            scheduleCol.FromDataSource(schemeCol, true, null, this.GetFieldValueCallback);
            // 加载引用基础资料对象数据
            DBServiceHelper.LoadReferenceObject(this.Context, scheduleCol.ToArray(), scheduleCol.FirstOrDefault().DynamicObjectType, false);
            // Sets CurrentRowCount here; it bounds both the immediate run and the scheduled-job
            // loop.
            this.CurrentRowCount = scheduleCol.Count;
            var schemeBillNoDic = GetComputeNoByCodeRule(schemeCol);//调度任务的Mrp、Mps编码
            var schemeEndTimeDic = GetEndTimeDic(schemeCol);//根据规划年限计算的计划运算结束时间

            string billNo;
            DateTime endTime;
            foreach (DynamicObject item in scheduleCol)
            {
                /////修改计划方案,要重新计算
                var schemeId = item.GetDynamicObjectItemValue<long>("SchemeId_Id");
                if (schemeBillNoDic.TryGetValue(schemeId, out billNo))
                {
                    item["BillNo"] = billNo;
                }
                if (schemeEndTimeDic.TryGetValue(schemeId, out endTime))
                {
                    item["EndDate"] = endTime;
                }
                // Each row gets a new sequential GUID without hyphens (format N), which serves as
                // both task id and calc bill id.
                item["MrpTaskId"] = SequentialGuid.NewGuid().ToString("N");
            }
            View.UpdateView("FScheduleEntity");
        }


        /// <summary>
        /// 设置后续计算的计划方案中与单据、结果相关的数据
        /// </summary>
        private void CacheSchemeObjs()
        {
            var localEntity = this.Model.BillBusinessInfo.GetEntryEntity("FScheduleEntity");
            DynamicObjectCollection scheduleCol = this.Model.GetEntityDataObject(localEntity);
            if (scheduleCol.IsNullOrEmpty() || !scheduleCol.IsCountGreaterThan(0))
            {
                return;
            }

            // Loads the full schemes for all schedule rows once and groups them by Id, so repeated
            // ids collapse into one dictionary entry.
            DynamicObject[] psObjs = this.LoadSchemeDatas(scheduleCol.Select(o => (long)o.GetDynamicObjectItemValue<long>("SchemeId_Id", 0)));
            schemeDic = psObjs.GroupBy(o => o.GetDynamicObjectItemValue("Id", 0L)).ToDictionary(o => o.Key);
        }
        #endregion 新向导-创建调度 END
    }
}
