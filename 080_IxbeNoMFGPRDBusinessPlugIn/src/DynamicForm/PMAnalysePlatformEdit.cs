/*
 * Drives a form that runs a material-matching analysis for one chosen scheme, either at once or as
 * a recurring scheduled task, depending on the task-type field. When the form opens, it restores
 * the user's last scheme or falls back to the organization's default. Picking a scheme copies its
 * plan-start date ranges onto the form. The start operation first validates, then routes through
 * AfterDoOperation to either RunImmidiate or RegisterScheduleTask. Results are shown to the user
 * and written to the business log. On close, the chosen scheme id is saved as a user parameter and
 * handed back to the parent window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Core.DependencyRules;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.PRD;
using Kingdee.BOS.Util;
using Kingdee.BOS.Resource;
using IxbeNo.Core.MFG.EntityHelper;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Core.Log;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.Core.MFG.Common;
using SCHEDULETYPE = IxbeNo.FIN.Core.Object.ARAP.SCHEDULETYPE;

namespace IxbeNo.MFG.PRD.Business.PlugIn.DynamicForm
{
    /// <summary>
    /// Form plug-in whose form events share state only through the view's model fields; the class
    /// keeps no instance fields of its own.
    /// </summary>
    public class PMAnalysePlatformEdit : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// Field key of the task-type combo; its value "0" selects an immediate run and "1" selects
        /// a scheduled task throughout this class.
        /// </summary>
        private const String FTaskType = "FTaskType";

        /// <summary>
        /// Field key of the scheme base-data field, read both as a DynamicObject and, in
        /// RunImmidiate, through its "PMSchemeId_Id" value.
        /// </summary>
        private const String SchemeKey = "FPMSchemeId";

        /// <summary>
        /// Key under which BeforeClosed returns the selected scheme id to the parent window.
        /// </summary>
        private String SchemeParameterKey
        {
            get
            {
                return "LastScheme";
            }
            set
            {
            }
        }

        /// <summary>
        /// Loads the scheme form metadata on every get, so each access makes a fresh service call.
        /// </summary>
        private FormMetadata SchemeMeta
        {
            get
            {
                return (MetaDataServiceHelper.Load(this.Context, "PRD_PMMatchScheme", true)) as FormMetadata;
            }
            set
            {
            }
        }

        /// <summary>
        /// Metadata of the user-parameter form that stores the last used scheme; it is also
        /// reloaded on every get.
        /// </summary>
        private FormMetadata ParamMeta
        {
            get
            {
                return (MetaDataServiceHelper.Load(this.Context, "PRD_PMPlatUserParam", true)) as FormMetadata;
            }
            set
            {
            }
        }

        public override void OnInitialize(InitializeEventArgs e)
        {
            // Rule fired when FTaskType changes: it relabels the FOK button and switches FTab to
            // the page that matches the chosen task type.
            View.RuleContainer.AddPluginRule("FBillHead", RaiseEventType.ValueChanged,
                                            (ctx) =>
                                            {
                                                var taskType = Model.GetValue(FTaskType).ConvertTo(null as String);
                                                if (taskType == "0")
                                                {
                                                    View.GetControl<Button>("FOK").Text = ResManager.LoadKDString("开始计算", "0151515153530000025226", SubSystemType.MFG);
                                                    View.GetControl<TabControl>("FTab").SelectedTabItemKey = "FTab_P0";
                                                    View.GetControl<TabControl>("FTab").SelectedIndex = 0;
                                                }
                                                else if (taskType == "1")
                                                {
                                                    View.GetControl<Button>("FOK").Text = ResManager.LoadKDString("创建调度", "0151515153530000016503", SubSystemType.MFG);
                                                    View.GetControl<TabControl>("FTab").SelectedTabItemKey = "FTab_P1";
                                                    View.GetControl<TabControl>("FTab").SelectedIndex = 1;
                                                    var planStartDateTime = Model.GetValue("FDatetime").ConvertTo(default(DateTime));
                                                    // Builds a default task name from a fixed prefix
                                                    // plus FDatetime in yyyy-MM-dd HH:mm:ss form, so the
                                                    // scheduled task has a readable name.
                                                    Model.SetValue("FTaskNo", String.Format("生管平台分析{0}", planStartDateTime.ToString("yyyy-MM-dd HH:mm:ss")));
                                                }
                                            },
                                            FTaskType);
            // Rule fired when the scheme changes: it copies the scheme's two plan-start date
            // ranges onto the form, or clears all four date fields when the scheme is removed.
            View.RuleContainer.AddPluginRule("FBillHead", RaiseEventType.ValueChanged,
                (ctx) =>
                {
                    var scheme = Model.GetValue(SchemeKey) as DynamicObject;
                    if (scheme != null)
                    {
                        var currDate = TimeServiceHelper.GetSystemDateTime(this.Context);
                        var planStartDate = scheme.GetDynamicValue("PlanStartDate", default(DateTime));
                        var planStartDateS = scheme.GetDynamicValue("PlanStartDateS", default(DateTime));
                        var planStartTo = scheme.GetDynamicValue("PlanStartTo", default(DateTime));
                        var planStartToS = scheme.GetDynamicValue("PlanStartToS", default(DateTime));
                        var pToToday = scheme.GetDynamicValue("PToToday", false);
                        var sToToday = scheme.GetDynamicValue("SToToday", false);
                        var pDay = scheme.GetDynamicValue("PDay", 0);
                        var sDay = scheme.GetDynamicValue("SDay", 0);
                        // A relative end date overrides the stored one: with PToToday set and PDay
                        // = 7, FPlanStartTo becomes the server's current date plus 7 days. The S
                        // fields below follow the same rule with SToToday and SDay.
                        if (pToToday)
                        {
                            planStartTo = currDate.AddDays(pDay);
                        }
                        if (sToToday)
                        {
                            planStartToS = currDate.AddDays(sDay);
                        }
                        Model.SetValue("FPlanStartDate", planStartDate);
                        Model.SetValue("FPlanStartDateS", planStartDateS);
                        Model.SetValue("FPlanStartTo", planStartTo);
                        Model.SetValue("FPlanStartToS", planStartToS);
                    }
                    else
                    {
                        Model.SetValue("FPlanStartDate", null);
                        Model.SetValue("FPlanStartDateS", null);
                        Model.SetValue("FPlanStartTo", null);
                        Model.SetValue("FPlanStartToS", null);
                    }
                }, SchemeKey);
        }

        # region 界面数据初始化

        /// <summary>
        /// 界面初始化完成，设置方案
        /// </summary>
        public override void BeforeBindData(EventArgs e)
        {
            // Reads the per-user parameter record that BeforeClosed writes, so the form reopens
            // with the scheme used last time.
            var obj = UserParamterServiceHelper.Load(this.Context, this.ParamMeta.BusinessInfo, this.Context.UserId, "PRD_PMMatchScheme", "UserParameter");
            long lastschema = obj.GetDynamicValue<long>("LastSchemeId");
            var meta = (MetaDataServiceHelper.Load(this.Context, "PRD_PMMatchScheme", true)) as FormMetadata;

            // Zero means no scheme has been remembered yet, so the current organization's default
            // is used instead.
            if (lastschema == 0)
            {
                lastschema = GetDefaultScheme(lastschema);
            }
            else
            {
                var entity = BusinessDataServiceHelper.LoadSingle(this.Context, lastschema, meta.BusinessInfo.GetDynamicObjectType());
                // A remembered scheme that belongs to a different use organization is replaced by
                // the current organization's default. This keeps the form from showing another
                // organization's scheme after the user switches organization.
                if (entity.GetDynamicValue<long>("UseOrgId_Id") != this.Context.CurrentOrganizationInfo.ID)
                {
                    lastschema = GetDefaultScheme(lastschema);
                }

            }
            // If no default exists either, lastschema stays 0 and the scheme field is left empty.
            if (lastschema != 0)
            {
                Model.SetValue(SchemeKey, lastschema);
            }
        }

        public override void AfterBindData(EventArgs e)
        {
            // Runs after binding so that the combo editor control exists when its items are
            // replaced.
            SetTimeUnit();
        }

        /// <summary>
        /// Rebuilds the FTimeUnit drop-down from the field's own enum items, ordered by Seq,
        /// without the item whose value is "6". The items are cloned so that the shared field
        /// metadata is not changed.
        /// </summary>
        private void SetTimeUnit()
        {
            var timeUnit = View.GetControl<ComboFieldEditor>("FTimeUnit");
            var filed = View.BusinessInfo.GetField("FTimeUnit") as ComboField;
            DynamicObjectCollection item = filed.EnumObject["Items"] as DynamicObjectCollection;
            var items = item.Select(x => new EnumItem(OrmUtils.Clone(x, false, true) as DynamicObject)).OrderBy(x => x.Seq).ToList();
            items = items.Where(x => x.Value != "6").ToList();
            timeUnit.SetComboItems(items);
        }

        /// <summary>
        /// Returns the FID of the first scheme flagged default for the current organization, or 0
        /// when there is none. The incoming value is always overwritten, so it has no effect on the
        /// result.
        /// </summary>
        private long GetDefaultScheme(long lastScheme)
        {
            var parameter = new QueryBuilderParemeter
            {
                FormId = "PRD_PMMatchScheme",
                FilterClauseWihtKey = " FIsDefault='1' And FUseOrgId=@orgId",
                SelectItems = SelectorItemInfo.CreateItems("FID")
            };
            // The organization id is passed as a SQL parameter rather than concatenated into the
            // filter text.
            List<SqlParam> paramList = new List<SqlParam>() { new SqlParam("@orgId", KDDbType.Int64, this.Context.CurrentOrganizationInfo.ID) };
            var dataCollection = QueryServiceHelper.GetDynamicObjectCollection(this.Context, parameter, paramList);
            if (!dataCollection.IsEmpty())
            {
                lastScheme = dataCollection.FirstOrDefault().GetDynamicValue<long>("FID");
            }
            else
            {
                lastScheme = 0;
            }
            return lastScheme;
        }

        /// <summary>
        /// 关闭窗口时记录当前使用的分析方案
        /// </summary>
        public override void BeforeClosed(BeforeClosedEventArgs e)
        {
            // The view or model can already be gone during close, so nothing is saved or returned
            // in that case.
            if (this.View != null && this.Model != null)
            {
                Dictionary<string, Object> returnData = new Dictionary<string, object>();

                // 方案
                DynamicObject scheme = Model.GetValue(SchemeKey).ConvertTo(null as DynamicObject);
                if (scheme != null)
                {
                    // 将当前选择的方案返回给父窗口
                    returnData.Add(SchemeParameterKey, scheme.GetDynamicValue<Int64>("Id"));

                    // 记录当前使用的方案
                    var userParam = UserParamterServiceHelper.Load(this.Context, this.ParamMeta.BusinessInfo, this.Context.UserId, "PRD_PMMatchScheme", "UserParameter");
                    userParam.SetDynamicObjectItemValue("LastSchemeId", scheme.GetDynamicValue<long>("Id"));
                    UserParamterServiceHelper.Save(this.Context, this.ParamMeta.BusinessInfo, userParam, "PRD_PMMatchScheme", this.Context.UserId, "UserParameter");
                }

                // Runs even when no scheme is selected; the parent then receives an empty
                // dictionary.
                View.ReturnToParentWindow(returnData);
            }
        }

        #endregion 界面数据初始化

        public override void CustomEvents(CustomEventsArgs e)
        {

            if (StringUtils.EqualsIgnoreCase(e.EventName, "EnterKeyPressed"))
            {

            }
        }

        #region 按钮点击
        /// <summary>
        /// Only the analysis-log toolbar item is handled. Any other bar item falls through without
        /// action.
        /// </summary>
        public override void BarItemClick(BarItemClickEventArgs e)
        {
            var uiCmdKey = e.BarItemKey.ToUpperInvariant();
            switch (uiCmdKey)
            {
                case "TBSHOWPMLOG":
                    {
                        // The log list opens only after the permission check passes for that form
                        // and permission item. Otherwise a message is shown and the switch is
                        // left.
                        var result = MFGCommonUtil.AuthPermissionBeforeShowF7Form(this.View, "PRD_PMMatchLog", "6e44119a58cb4a8e86f6c385e14a17ad");
                        if (!result)
                        {
                            this.View.ShowMessage("没有查看分析日志的权限!");
                            break;
                        }
                        var para = new ListShowParameter
                        {
                            FormId = "PRD_PMMatchLog",
                            PageId = Guid.NewGuid().ToString(),
                            PermissionItemId = "6e44119a58cb4a8e86f6c385e14a17ad",
                            OpenStyle = { ShowType = ShowType.MainNewTabPage }
                        };
                        this.View.ShowForm(para);
                    }
                    break;
                default:
                    break;
            }
        }


        /// <summary>
        /// 界面按钮点击前事件
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeDoOperation(BeforeDoOperationEventArgs e)
        {
            var operateKey = e.Operation.FormOperation.Operation.ToUpperInvariant();
            switch (operateKey)
            {
                // For a scheduled task, the operation is cancelled only while the short-interval
                // warning is pending. Confirming it re-invokes CREATETASK, which then reaches
                // AfterDoOperation.
                case "SGQTFX":// 开始齐套分析
                    var taskType = Model.GetValue(FTaskType).ConvertTo(null as String);
                    if (taskType == "1")
                    {
                        e.Cancel = ValidateScheduleTask();
                    }
                    else if (taskType == "0")
                    {
                        // For an immediate run, the same SGQTFX operation is first run in
                        // validate-only mode on the current data object. Any validation failure
                        // cancels the real operation and is reported through ShowErrMessage.
                        var option = OperateOption.Create();
                        OperateOptionUtils.SetOnlyValidate(option, true);
                        var operResult = BusinessDataServiceHelper.DoNothingWithDataEntity(this.Context, View.BusinessInfo, new DynamicObject[] { Model.DataObject }, "SGQTFX", option);
                        if (!operResult.IsSuccess)
                        {
                            e.Cancel = true;
                            operResult.MergeValidateErrors();
                            this.ShowErrMessage(operResult);
                        }
                    }
                    break;
                // CREATETASK needs no pre-check here because it is only invoked after the user has
                // confirmed the warning.
                case "CREATETASK":
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 校验调度任务
        /// </summary>
        /// <returns></returns>
        private bool ValidateScheduleTask()
        {
            // Returns true, which means the caller should cancel, only when the unit is "1" and
            // the interval is under 60, for example 30. An interval of 60 or more returns false
            // and the operation proceeds straight away.
            bool isToContinue = false;
            var timeUnit = Model.GetValue("FTimeUnit").ConvertTo(null as String);
            var interval = Model.GetValue("FInterval").ConvertTo(0L);
            if (timeUnit == "1" && interval < 60)
            {
                isToContinue = true;
                this.View.ShowWarnningMessage("", ResManager.LoadKDString("调度任务的执行间隔不建议小于60分，过于频繁执行调度任务将会过度抢占服务器的CPU和读写资源，是否要继续按照当前参数创建任务？",
                                                    "0151515153530000025227", SubSystemType.MFG),
                                                    MessageBoxOptions.YesNo, (msgBoxResult) =>
                                                    {
                                                        if (msgBoxResult == MessageBoxResult.Yes)
                                                        {
                                                            // The operation re-invoked on confirmation is
                                                            // CREATETASK rather than SGQTFX, so it skips this
                                                            // check instead of warning again.
                                                            this.View.InvokeFormOperation("CREATETASK");
                                                        }
                                                    }, MessageBoxType.Advise);
            }
            return isToContinue;
        }


        /// <summary>
        /// 界面按钮点击后事件
        /// </summary>
        /// <param name="e"></param>
        public override void AfterDoOperation(AfterDoOperationEventArgs e)
        {
            // Both the start operation and the confirmed CREATETASK end up here. The task type
            // chosen on the form decides whether the analysis runs now or a schedule is
            // registered.
            var operateKey = e.Operation.Operation.ToUpperInvariant();
            switch (operateKey)
            {
                case "SGQTFX":
                case "CREATETASK":
                    {
                        var taskType = Model.GetValue(FTaskType).ConvertTo(null as String);
                        if (taskType == "0")
                        {
                            this.RunImmidiate();
                        }
                        else if (taskType == "1")
                        {
                            this.RegisterScheduleTask();
                        }
                    }
                    break;
                default:
                    break;
            }
        }

        public override void ButtonClick(ButtonClickEventArgs e)
        {
            base.ButtonClick(e);
        }

        /// <summary>
        /// 注册
        /// </summary>
        private void RegisterScheduleTask()
        {
            // The schedule's first execution time is the server system date at the moment of
            // creation, not the begin time chosen on the form.
            var dateTime = MFGServiceHelper.GetSysDate(this.Context);
            FormMetadata meta = MetaDataServiceHelper.Load(this.Context, "BOS_SCHEDULETYPE", true) as FormMetadata;
            var schedule = (SCHEDULETYPE)new DynamicObject(meta.BusinessInfo.GetDynamicObjectType());
            // 选择的时间
            var beginTime = Model.GetValue("FStartDateTime").ConvertTo(default(DateTime));
            var endTime = Model.GetValue("FEndDateTime").ConvertTo(default(DateTime));


            // Counts existing schedule records with FSTATUS other than '1' that run the same
            // analysis class. These are the tasks limited by the check below.
            DynamicObjectCollection scheduleTasks
                = QueryServiceHelper.GetDynamicObjectCollection(this.Context, new QueryBuilderParemeter()
                {
                    FormId = "BOS_SCHEDULETYPE",
                    SelectItems = SelectorItemInfo.CreateItems("FSCHEDULETYPEID", "FNAME"),
                    FilterClauseWihtKey = "FSTATUS <> '1' AND FSCHEDULECLASS='IxbeNo.MFG.PRD.App.Core.Preparation.MatchAnalyseComputeService,IxbeNo.MFG.PRD.App.Core'"
                }, null);


            // Creation is refused only when more than five such tasks exist: six are blocked,
            // while five still pass.
            if (!scheduleTasks.IsEmpty() && scheduleTasks.Count > 5)
            {
                this.View.ShowErrMessage("",
                    ResManager.LoadKDString("生管齐套分析存在超过5条激活的调度任务，为了避免服务器的运算资源被过度占用，请调整现有的调度任务再尝试创建新的调度任务!", "0151515153530000025228", SubSystemType.MFG));
                return;
            }


            #region 保存调度任务
            var pmPlatformScheme = Model.GetValue(SchemeKey).ConvertTo(null as DynamicObject);
            if (pmPlatformScheme == null)
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("请录入齐套分析方案", "0151515153530000025229", SubSystemType.MFG));
                return;
            }
            // AddNew on a freshly created object leaves exactly one row, so every First() below
            // refers to that new row.
            schedule.SCHEDULEINFOList.AddNew();
            schedule.SCHEDULEINFOList.First().EXECUTETIME = dateTime;
            schedule.SCHEDULEINFOList.First().EXECUTEINTERVALUNIT = Model.GetValue("FTimeUnit").ConvertTo(null as String);
            schedule.SCHEDULEINFOList.First().EXECUTEINTERVAL = Model.GetValue("FInterval").ConvertTo(0L);
            schedule.SCHEDULECLASS = "IxbeNo.MFG.PRD.App.Core.Preparation.MatchAnalyseComputeService,IxbeNo.MFG.PRD.App.Core";
            schedule.SCHEDULEINFOList.First().BEGINTIME = beginTime;
            schedule.SCHEDULEINFOList.First().ENDTIME = endTime;
            schedule.SCHEDULEINFOList.First().ISASYNCJOB = true;
            // The scheduled job receives the scheme's Number, not its id, as its only parameter.
            schedule.SCHEDULEINFOList.First().Parameters = pmPlatformScheme.GetDynamicValue<String>("Number");

            // A new GUID string is used as the schedule's primary key.
            schedule.Id = System.Guid.NewGuid().ToString();
            // Format "D" writes the enum's underlying integer as a string, which is the form the
            // status field stores.
            schedule.SCHEDULEINFOList.First().STATUS = ScheduleStatus.Enable.ToString("D");
            schedule.Name = new LocaleValue(Model.GetValue("FTaskNo").ConvertTo(null as String));
            schedule.DESCRIPTION = new LocaleValue(Model.GetValue("FDescription").ConvertTo(null as String));
            BusinessDataServiceHelper.Save(this.Context, (DynamicObject)schedule);
            // The log entry is written only after the save call returns, so it always follows a
            // completed save.
            this.WriteScheduleMrpLog(schedule.Name);
            #endregion
            this.View.ShowMessage(string.Format(ResManager.LoadKDString("调度任务{0}已创建!是否打开执行计划列表?", "0151515153530000025230", SubSystemType.MFG), schedule.Name),
                                                MessageBoxOptions.YesNo, r =>
                                                {
                                                    if (r == MessageBoxResult.Yes)
                                                    {
                                                        if (this.View != null)
                                                        {
                                                            ListShowParameter parameter = new ListShowParameter();
                                                            parameter.ListFilterParameter.Filter = "FSCHEDULECLASS='IxbeNo.MFG.PRD.App.Core.Preparation.MatchAnalyseComputeService,IxbeNo.MFG.PRD.App.Core'";
                                                            parameter.FormId = "BOS_SCHEDULETYPE";
                                                            parameter.OpenStyle.ShowType = ShowType.MainNewTabPage;
                                                            // The list is opened in the parent view, filtered to
                                                            // this analysis class, before this form closes
                                                            // itself.
                                                            this.View.ParentFormView.ShowForm(parameter);
                                                            this.View.Close();
                                                        }
                                                    }
                                                });
        }


        /// <summary>
        /// 记录日志
        /// </summary>
        /// <param name="name"></param>
        private void WriteScheduleMrpLog(LocaleValue name)
        {
            // Writes one business-log entry naming the created task; pkValue is left empty because
            // the entry is not tied to a record.
            FormMetadata meta = MetaDataServiceHelper.Load(this.Context, "PRD_PMAnalysePlatform", true) as FormMetadata;
            var log = new LogObject()
            {
                pkValue = "",
                Description = String.Format(ResManager.LoadKDString("{0}已创建", "015098000013381", SubSystemType.MFG), name),
                OperateName = ResManager.LoadKDString("创建生管齐套分析调度任务", "0151515153530000025232", SubSystemType.MFG),
                ObjectTypeId = meta.BusinessInfo.GetForm().Id,
                SubSystemId = meta.BusinessInfo.GetForm().SubsysId,
                Environment = OperatingEnvironment.WEB
            };
            LogServiceHelper.WriteLog(this.Context, log);
        }

        /// <summary>
        /// Runs the analysis for the selected scheme. All inputs travel in the OperateOption: the
        /// task number and the four plan-start bounds.
        /// </summary>
        private void RunImmidiate()
        {
            // 齐套分析方案
            var pmScheme = Model.DataObject.GetDynamicValue<Int64>("PMSchemeId_Id");
            // A zero scheme id means no scheme is selected, so nothing runs.
            if (pmScheme == 0)
            {
                View.ShowErrMessage(ResManager.LoadKDString("请录入齐套分析方案", "0151515153530000025229", SubSystemType.MFG));
                return;
            }
            // 服务参数
            var pmSchemeObj = BusinessDataServiceHelper.LoadSingle(this.Context, pmScheme, SchemeMeta.BusinessInfo.GetDynamicObjectType());
            IOperationResult result = new OperationResult();
            var option = OperateOption.Create();
            // 任务单号
            var taskNo = Model.GetValue("FTaskNo").ConvertTo(null as String);
            // A blank task number is replaced with the server's current date and time as text.
            if (taskNo.IsNullOrEmptyOrWhiteSpace())
            {
                var currDate = TimeServiceHelper.GetSystemDateTime(this.Context);
                taskNo = currDate.ToString();
            }
            option.SetVariableValue("TaskNo", taskNo);
            option.SetVariableValue("FPlanStartDate", Model.GetValue("FPlanStartDate").ConvertTo(default(DateTime)));
            option.SetVariableValue("FPlanStartDateS", Model.GetValue("FPlanStartDateS").ConvertTo(default(DateTime)));
            option.SetVariableValue("FPlanStartTo", Model.GetValue("FPlanStartTo").ConvertTo(default(DateTime)));
            option.SetVariableValue("FPlanStartToS", Model.GetValue("FPlanStartToS").ConvertTo(default(DateTime)));
            // The IsSync open parameter picks the mode. When it is true, the service helper is
            // called directly and blocks. Otherwise the call runs as a background task behind a
            // loading form.
            bool isSyncService = View.OpenParameter.GetCustomParameter("IsSync").ConvertTo(false);
            bool isShowService = !isSyncService;
            if (isShowService)
            {
                TaskProxyItem tpi = new TaskProxyItem();
                // The generated task id is also placed in the option, so the running service can
                // be matched to the progress task.
                option.SetVariableValue("TaskId", tpi.TaskId);

                // The same result instance goes into the task parameters and is read again in the
                // completion callback. This is how the background run's outcome reaches
                // ShowResult.
                List<object> param = new List<object>() { this.Context, pmSchemeObj, result, option };
                tpi.Parameters = param.ToArray();
                tpi.ClassName = "IxbeNo.MFG.PRD.App.Core.PrepareMtrlService,IxbeNo.MFG.PRD.App.Core";
                tpi.MethodName = "MatchAnaylseForPRDManage";
                // The loading form polls the task's progress every 1 second.
                tpi.ProgressQueryInterval = 1;
                tpi.Title = ResManager.LoadKDString("生管齐套分析", "0151515153530000026356", SubSystemType.MFG);
                FormUtils.ShowLoadingForm(this.View, tpi, null, true, (x) =>
                {
                    // The view may already be closed when the background task finishes, so the
                    // result is shown only if it still exists.
                    if (this.View != null && result != null)
                    {
                        this.ShowResult(result);
                    }
                });
            }
            else
            {
                PrepareMtrlServiceHelper.MatchAnaylseForPRDManage(this.Context, pmSchemeObj, result, option);
                this.ShowResult(result);
            }


        }

        /// <summary>
        /// On success, writes a single success log line and offers to close the form. On failure,
        /// hands off to ShowErrMessage.
        /// </summary>
        private void ShowResult(IOperationResult result)
        {
            if (result.IsSuccess)
            {
                this.WriteLog(new List<String>() { ResManager.LoadKDString("执行成功!", "0151515153530000026357", SubSystemType.MFG) });
                this.View.ShowMessage(ResManager.LoadKDString("齐套分析已经完成!是否退出当前界面？", "0151515153530000025233", SubSystemType.MFG),
                                                MessageBoxOptions.YesNo, r =>
                                                {
                                                    if (r == MessageBoxResult.Yes && this.View != null)
                                                    {
                                                        this.View.Close();
                                                    }
                                                });
            }
            else
            {
                ShowErrMessage(result);
            }
        }



        /// <summary>
        /// A single message is shown in a plain error box, while several messages open the
        /// batch-tips form instead.
        /// </summary>
        private void ShowErrMessage(IOperationResult res)
        {
            if (res.OperateResult.Count == 1)
            {
                this.View.ShowErrMessage("", res.OperateResult[0].Message);
            }
            else
            {
                this.View.ShowOperateResult(res.OperateResult, "BOS_BatchTips");
            }
            object writetLog;
            // Error messages are also logged, but only when the result carries the NeedWriteLog
            // flag set to true.
            if (res.CustomMessageFormParameter.CustomComplexParams.TryGetValue("NeedWriteLog", out writetLog)
                && writetLog.ConvertTo(false))
            {
                this.WriteLog(res.OperateResult.Select(x => x.Message).ToList());
            }
        }

        /// <summary>
        /// Writes one log row per distinct message in a single batch call.
        /// </summary>
        private void WriteLog(List<String> logDetails)
        {
            FormMetadata meta = MetaDataServiceHelper.Load(this.Context, "PRD_PMAnalysePlatform", true) as FormMetadata;
            List<LogObject> logs = new List<LogObject>();
            logDetails = logDetails.Distinct().ToList();
            // Long lists are cut short: for example, 12 distinct messages become the first 2 plus
            // a pointer to the analysis log, so 3 rows. A list of exactly 10 is written in full.
            if (logDetails.Count > 10)
            {
                logDetails = logDetails.Take(2).ToList();
                logDetails.Add(ResManager.LoadKDString("更多异常信息请查看生管齐套分析日志.", "0151515153530000026358", SubSystemType.MFG));
            }
            foreach (var info in logDetails)
            {
                var log = new LogObject()
                {
                    pkValue = "",
                    Description = info,
                    OperateName = ResManager.LoadKDString("生管齐套分析", "0151515153530000026356", SubSystemType.MFG),
                    ObjectTypeId = meta.BusinessInfo.GetForm().Id,
                    SubSystemId = meta.BusinessInfo.GetForm().SubsysId,
                    Environment = OperatingEnvironment.WEB
                };
                logs.Add(log);
            }
            LogServiceHelper.BatchWriteLog(this.Context, logs);
        }
        #endregion
    }
}
