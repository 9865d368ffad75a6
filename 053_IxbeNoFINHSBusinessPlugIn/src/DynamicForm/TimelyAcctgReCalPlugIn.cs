/*
 * Lists cost accounting rows, each keyed by an accounting system, an organization and a policy,
 * and lets the user run an immediate cost recalculation on the checked rows or set up recurring
 * scheduled recalculations for them. AfterBindData uses the open parameters to decide whether the
 * schedule tab and buttons are shown, then fills the grid from the accounting service. Each
 * toolbar action first calls GetSelectedParams, which rebuilds ScheduleKeyValues from the checked
 * rows; the save and cancel schedule paths read only that list, so they depend on this call coming
 * first. Clicking a row sets CurrScheduleId and loads that row's schedule, or default values, into
 * the header fields, and every schedule saved afterwards shares those fields. Immediate
 * recalculations run as background tasks behind a loading form.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ProductModel;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.VerificationHelper;
using Kingdee.BOS.VerificationHelper.Verifiers;
using IxbeNo.Core.MFG.Common;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.FIN.Core.Parameters;
using IxbeNo.FIN.HS.ServiceHelper;
using IxbeNo.FIN.Core;
using Kingdee.BOS.Orm;

namespace IxbeNo.FIN.HS.Business.PlugIn.DynamicForm
{
    /// <summary>
    /// 即时成本重算插件
    /// </summary>
    [Description("即时成本重算插件")]
    public class TimelyAcctgReCalPlugIn : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// Prefix of every schedule ID built by GetScheduleId; SaveScheduleData strips it off again
        /// and passes the rest of the ID as the schedule's Parameters string.
        /// </summary>
        string ScheduleHead = "TimelyAcctgReCal_";

        /// <summary>
        /// 是否定时重算
        /// </summary>
        private bool IsScheduleCal { get; set; }

        /// <summary>
        /// 当前选中行的定时重算任务ID和名称
        /// </summary>
        private List<Tuple<string, string, YearPeriodParameters>> ScheduleKeyValues { get; set; }

        /// <summary>
        /// 当前任务行
        /// </summary>
        private string CurrScheduleId { get; set; }

        /// <summary>
        /// Checks the license for view-only use before the base open runs, then checks the "JSCBHS"
        /// feature.
        /// </summary>
        public override void PreOpenForm(PreOpenFormEventArgs e)
        {
            LicenseVerifier.CheckViewOnlyOperation(e.Context, e.OpenParameter.Caption);
            base.PreOpenForm(e);
            var prodModelContainer = ProductModelContainerFactory.TryGetCurrent(e.Context);
            // The feature check is skipped when the current product is not a KDProduct or when its
            // BOS reports a demo version.
            if (prodModelContainer.KDProduct is KDProduct product && !product.BOS.IsDemoVersion)
            {
                FeatureVerifier.CheckFeature(e.Context, "JSCBHS");
            }
        }

        public override void BarItemClick(BarItemClickEventArgs e)
        {
            // Keys are compared in upper case, so designer keys such as "tb_SyncReCal" and
            // "tbSchedulebtn" still match their cases here.
            switch (e.BarItemKey.ToUpperInvariant())
            {
                //即时重算
                case "TB_RECAL":
                    // Runs TimelyCostReAcctgOnly and then refreshes the whole view; the
                    // synchronized variant below writes a status into each row instead.
                    TimelyCostReCalOnly();
                    break;
                //即时同步重算--会计核算系统一数据帐本处理
                case "TB_SYNCRECAL":
                    TimelyCostReCal();
                    break;
                // These two keys are accepted but do nothing in this handler.
                case "TBSAVESYNCRECAL":
                case "TBCANCELSYNCRECAL":
                    break;
                case "TBSCHEDULEBTN":
                    // Called here only to rebuild ScheduleKeyValues from the checked rows; the
                    // returned parameter list is not used.
                    GetSelectedParams();
                    if (ScheduleKeyValues.Count > 0)
                    {
                        SaveScheduleData();
                    }
                    else
                    {
                        this.View.ShowMessage(ResManager.LoadKDString("请选择要定时重算的行！", "003043000024837", SubSystemType.FINA));
                    }
                    break;
                case "TBCANCELSERVICE":
                    GetSelectedParams();
                    if (ScheduleKeyValues.Count > 0)
                    {
                        cancelSchedule();
                    }
                    else
                    {
                        this.View.ShowMessage(ResManager.LoadKDString("请选择要取消定时重算的行！", "003043000024838", SubSystemType.FINA));
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Reacts only to a change of the interval unit, which switches between showing the
        /// interval field and the cron field.
        /// </summary>
        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);
            var metaData = e.Field as Kingdee.BOS.Core.Metadata.FieldElement.Field;
            if (StringUtils.EqualsIgnoreCase(metaData.Key, "FEXECUTEINTERVALUNIT"))
            {
                ChangeCronVisible();
            }
        }

        /// <summary>
        /// 取消定时重算
        /// </summary>
        /// <returns></returns>
        private void cancelSchedule()
        {
            // Cancels every selected schedule ID in one service call, and any result above zero
            // counts as success. The header fields are reset only when the row currently shown in
            // the header is among the cancelled ones. They return to the same defaults
            // EntityRowClick uses for a new schedule: unit 2, interval 1, all other fields
            // cleared. When the shown row is not among them, no message appears and the header
            // stays as it is.
            List<string> scheduleids = ScheduleKeyValues.Select(t => t.Item1).ToList();
            int result = TimelyAccountingServiceHelper.CancelService(Context, scheduleids);
            if (result > 0)
            {
                //需求：取消重算完成后当前定时重算任务ID删除对应内容
                if (scheduleids.Contains(CurrScheduleId))
                {
                    View.ShowMessage(ResManager.LoadKDString("取消定时重算成功！", "003043000024839", SubSystemType.FINA));
                    //任务名称
                    View.Model.SetValue("FScheduledName", null);
                    //描述
                    View.Model.SetValue("FDESCRIPTION", null);
                    //重算频率
                    View.Model.SetValue("FEXECUTEINTERVALUNIT", 2);
                    //重算时间
                    View.Model.SetValue("FEXECUTETIME", null);
                    //计划开始时间
                    View.Model.SetValue("FBEGINTIME", null);
                    //计划结束时间
                    View.Model.SetValue("FENDTIME", null);
                    //备注
                    View.Model.SetValue("FNotes", null);
                    //执行间隔
                    View.Model.SetValue("FExecuteInterval", 1);
                }
            }
            else
            {
                this.View.ShowMessage(ResManager.LoadKDString("取消定时重算失败！", "003043000024840", SubSystemType.FINA));
            }
        }

        /// <summary>
        /// 保存定时重算信息
        /// </summary>
        /// <returns></returns>
        private void SaveScheduleData()
        {
            // Each selected row gets its own schedule, but the interval unit, interval, times,
            // cron and auto-execute settings all come from the shared header fields. Only the name
            // and description differ between rows.
            foreach (var item in ScheduleKeyValues)
            {
                // Validation runs per row, but only the row matching CurrScheduleId checks the
                // task name; a failing check stops the save, and the success message below is
                // not shown.
                if (CheckScheduled(item.Item1 == CurrScheduleId))
                {
                    var schedule = new Kingdee.BOS.Core.Schedule();
                    //当前选中的定时重算任务直接用当前的数据
                    object schName = item.Item1 == CurrScheduleId ? Model.GetValue("FScheduledName") : item.Item2;
                    schedule.Name = new LocaleValue(schName.ToString());
                    object executeIntervalUnitObj = Model.GetValue("FEXECUTEINTERVALUNIT");
                    // The stored integer is cast straight to the ExecuteIntervalUnit enum, so the
                    // values in the unit field must match the enum's values.
                    schedule.ExecuteIntervalUnit = (ExecuteIntervalUnit)Convert.ToInt32(executeIntervalUnitObj);
                    schedule.ExecuteInterval = Convert.ToInt32(Model.GetValue("FExecuteInterval"));
                    schedule.ScheduleId = item.Item1;
                    schedule.Context = Context;
                    // CheckScheduled has already rejected empty execute, begin and end times for
                    // this row, so these conversions receive real values.
                    schedule.ExecuteTime = Convert.ToDateTime(Model.GetValue("FEXECUTETIME"));
                    schedule.BeginTime = Convert.ToDateTime(Model.GetValue("FBEGINTIME"));
                    schedule.EndTime = Convert.ToDateTime(Model.GetValue("FENDTIME"));
                    // For any unit other than Cron, CheckScheduled has just set FCRON to a single
                    // space, and that space is what gets stored.
                    schedule.Cron = Convert.ToString(Model.GetValue("FCRON"));
                    schedule.FISAutoExecute = Convert.ToBoolean(Model.GetValue("FISAUTOEXECUTE"));
                    schedule.FAutoRecoveryTime = Convert.ToInt32(Model.GetValue("FAUTORECOVERYTIME"));

                    schedule.IsAsyncJob = false;
                    // The scheduler runs this service type from this assembly. Parameters holds
                    // the three IDs without the prefix, for example "TimelyAcctgReCal_1_100_5"
                    // becomes "1_100_5".
                    schedule.ScheduleClass = "IxbeNo.FIN.HS.App.Core.TimelyAccounting.TimelyReCalRunService,IxbeNo.FIN.HS.App.Core";
                    schedule.Parameters = item.Item1.Replace(ScheduleHead, string.Empty);
                    object desc = item.Item1 == CurrScheduleId ? Model.GetValue("FDESCRIPTION") : item.Item2;
                    schedule.Description = desc == null ? null : new LocaleValue(desc.ToString());
                    TimelyAccountingServiceHelper.SaveScheduleService(Context, schedule);
                    //新增一张单据用于后续的调整页面参数
                    FormMetadata metadata = MetaDataServiceHelper.Load(Context, "HS_ScheduleAcctg", true) as FormMetadata;
                    DynamicObject dynamicObject = new DynamicObject(metadata.BusinessInfo.GetDynamicObjectType());

                    dynamicObject["ACCTGSYSTEMID_ID"] = item.Item3.AcctgSysId;
                    dynamicObject["ACCTGORGID_ID"] = item.Item3.AcctgOrgId;
                    dynamicObject["ACCTPOLICYID_ID"] = item.Item3.AcctPolicyId;
                    dynamicObject["SCHEDULEDID_ID"] = item.Item1;
                    dynamicObject["ACCTGTYPE"] = "3";

                    BusinessDataServiceHelper.Save(Context, metadata.BusinessInfo, dynamicObject, null, "");
                }
                else
                {
                    // Rows handled earlier in the loop keep the schedules and records already
                    // saved for them.
                    return;
                }
            }
            this.View.ShowMessage(ResManager.LoadKDString("保存定时重算成功！", "003043000024834", SubSystemType.FINA));
        }

        /// <summary>
        /// The form enters schedule mode when the custom parameter "Parameter" equals "Scheduled"
        /// or the boolean "ScheduledAcctg" is true. When there are no custom parameters at all,
        /// neither branch runs and control visibility stays as designed. The grid is bound in every
        /// case.
        /// </summary>
        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            var openParameter = View.OpenParameter;
            var parameters = openParameter.GetCustomParameters();
            bool scheduledAcctg = openParameter.GetCustomParameter<bool>("ScheduledAcctg", false);
            if (parameters != null)
            {
                object param1 = null;
                parameters.TryGetValue("Parameter", out param1);
                if ((param1 != null && param1.ToString() == "Scheduled") || scheduledAcctg)
                {
                    View.GetControl("FScheduleTab").Visible = true;
                    View.GetMainBarItem("tbSchedulebtn").Visible = true;
                    View.GetMainBarItem("tbCancelService").Visible = true;
                    View.GetMainBarItem("tb_SyncReCal").Visible = false;
                    IsScheduleCal = true;
                    string scheduleTitle = string.Format(ResManager.LoadKDString("创建[即时成本]定时重算", "003043000024835", SubSystemType.FINA));
                    View.SetFormTitle(new LocaleValue(scheduleTitle, Context.UserLocale.LCID));
                    // Run at once so the interval and cron fields match the unit value the form
                    // opened with.
                    ChangeCronVisible();
                }
                else
                {
                    View.GetControl("FScheduleTab").Visible = false;
                    View.GetMainBarItem("tbSchedulebtn").Visible = false;
                    View.GetMainBarItem("tbCancelService").Visible = false;
                    View.GetMainBarItem("tb_SyncReCal").Visible = true;
                    IsScheduleCal = false;
                }
            }
            BindEntryData();
        }

        /// <summary>
        /// Negative row indexes, such as a header click, are ignored. The clicked row's schedule ID
        /// is looked up; if the schedule exists, its stored values fill the header. Otherwise
        /// defaults are set: the generated name as both name and description, unit "2", interval 1,
        /// execute and begin times at the server's current time, and an end time exactly one year
        /// after that.
        /// </summary>
        public override void EntityRowClick(EntityRowClickEventArgs e)
        {
            base.EntityRowClick(e);
            if (e.Row < 0)
            {
                return;
            }
            Kingdee.BOS.Core.Metadata.EntityElement.Entity entity = View.BusinessInfo.GetEntity("FEntity");
            DynamicObject entityRow = View.Model.GetEntityDataObject(entity, e.Row);
            CurrScheduleId = GetScheduleId(entityRow);
            var scheduleName = GetName(entityRow);
            var schedule = TimelyAccountingServiceHelper.GetSchedule(Context, CurrScheduleId);
            // A schedule only counts as existing when the service returns an object with a
            // non-empty ScheduleId.
            if (schedule != null && !string.IsNullOrEmpty(schedule.ScheduleId))
            {
                View.Model.SetValue("FScheduledName", schedule.Name);
                View.Model.SetValue("FDESCRIPTION", schedule.Description);
                View.Model.SetValue("FEXECUTEINTERVALUNIT", (int)schedule.ExecuteIntervalUnit);
                View.Model.SetValue("FEXECUTETIME", schedule.ExecuteTime);
                View.Model.SetValue("FBEGINTIME", schedule.BeginTime);
                View.Model.SetValue("FENDTIME", schedule.EndTime);
                View.Model.SetValue("FNotes", schedule.Notes);
                View.Model.SetValue("FExecuteInterval", schedule.ExecuteInterval);
            }
            else
            {
                DateTime date = TimeServiceHelper.GetSystemDateTime(Context);
                View.Model.SetValue("FScheduledName", scheduleName);
                View.Model.SetValue("FDESCRIPTION", scheduleName);
                View.Model.SetValue("FEXECUTEINTERVALUNIT", "2");
                View.Model.SetValue("FEXECUTETIME", date);
                View.Model.SetValue("FBEGINTIME", date);
                View.Model.SetValue("FENDTIME", date.AddYears(1));
                View.Model.SetValue("FNotes", null);
                View.Model.SetValue("FExecuteInterval", 1);
            }
        }

        /// <summary>
        /// Builds the display name from the localized names of the row's system, organization and
        /// policy, read in the user's locale.
        /// </summary>
        private string GetName(DynamicObject entityRow)
        {
            return string.Format(ResManager.LoadKDString("即时成本重算-{0}-{1}-{2}", "003043000024836",
                SubSystemType.FINA),
                GetValueByKey(entityRow, "AcctgSystemId", "Name"),
                GetValueByKey(entityRow, "AcctgOrgId", "Name"),
                GetValueByKey(entityRow, "AcctgPolicyId", "Name"));
        }

        /// <summary>
        /// 当前行的定时重算任务ID
        /// </summary>
        /// <param name="entityRow"></param>
        /// <returns></returns>
        private string GetScheduleId(DynamicObject entityRow)
        {
            // The ID depends only on the three IDs. For example, system 1, organization 100 and
            // policy 5 give "TimelyAcctgReCal_1_100_5", so grid rows with the same three
            // references share one schedule.
            return string.Format(ScheduleHead + "{0}_{1}_{2}",
                GetValueByKey(entityRow, "AcctgSystemId", "Id"),
                GetValueByKey(entityRow, "AcctgOrgId", "Id"),
                GetValueByKey(entityRow, "AcctgPolicyId", "Id"));

        }

        /// <summary>
        /// For "Name", reads the reference's LocaleValue in the user's LCID; for "Id", returns the
        /// ID as a string; any other key returns an empty string. The referenced object must be
        /// set, because a null reference fails at the cast-and-index step.
        /// </summary>
        private string GetValueByKey(DynamicObject entityRow, string key, string colKey = "Name")
        {
            if (colKey == "Name")
            {
                string value = string.Empty;
                (((DynamicObject)entityRow[key])[colKey] as LocaleValue).TryGetValue(Context.UserLocale.LCID, out value);
                return value;
            }
            else if (colKey == "Id")
            {
                return ((DynamicObject)entityRow[key])[colKey].ToString();
            }
            return string.Empty;
        }

        /// <summary>
        /// Asks the service for rows of the grid's own item type. If the service returns nothing,
        /// the grid keeps its current rows; otherwise all rows are replaced inside a
        /// BeginIniti/EndIniti block and the grid is redrawn.
        /// </summary>
        private void BindEntryData()
        {
            Kingdee.BOS.Core.Metadata.EntityElement.Entity entity = View.BusinessInfo.GetEntity("FEntity");
            DynamicObjectCollection entityRows = View.Model.GetEntityDataObject(entity);
            var dataSource = TimelyAccountingServiceHelper.GetTimelyCostInfo(Context, entityRows.DynamicCollectionItemPropertyType);
            if (ListUtils.IsEmpty(dataSource))
            {
                return;
            }
            View.Model.BeginIniti();
            entityRows.Clear();
            foreach (var item in dataSource)
            {
                entityRows.Add(item);
            }
            View.Model.EndIniti();
            View.UpdateView("FEntity");
        }

        /// <summary>
        /// The task's Parameters are Context, the selected parameters and the option, in that
        /// order; they are the arguments of TimelyCostReAcctg on the named service type. The option
        /// carries the proxy's TaskId under "__TASKID__".
        /// </summary>
        private void TimelyCostReCal()
        {
            List<YearPeriodParameters> operateParams = GetSelectedParams();
            OperateOption option = OperateOption.Create();
            TaskProxyItem taskProxy = new TaskProxyItem();
            option.SetVariableValue("__TASKID__", taskProxy.TaskId);
            List<object> paramsList = new List<object>();
            paramsList.Add(Context);
            paramsList.Add(operateParams);
            paramsList.Add(option);
            taskProxy.Title = ResManager.LoadKDString("正在进行即时成本重算...", "003043000021030", SubSystemType.FINA);
            taskProxy.Parameters = paramsList.ToArray();
            taskProxy.ClassName = "IxbeNo.FIN.HS.App.Core.TimelyAccounting.TimelyAccountingService,IxbeNo.FIN.HS.App.Core";
            taskProxy.MethodName = "TimelyCostReAcctg";
            // Row statuses change only when FuncResult is a Dictionary<int, string>; any other
            // result leaves the grid untouched.
            FormUtils.ShowLoadingForm(this.View, taskProxy, null, true, (result) =>
            {
                Dictionary<int, string> dicReValue = result.FuncResult as Dictionary<int, string>;
                if (dicReValue != null)
                {
                    SetComputeStatus(operateParams, dicReValue);
                }
            });
        }

        /// <summary>
        /// Builds the same task as TimelyCostReCal but calls TimelyCostReAcctgOnly. It ignores the
        /// result and just refreshes the view when the task finishes.
        /// </summary>
        private void TimelyCostReCalOnly()
        {
            OperateOption option = OperateOption.Create();
            List<YearPeriodParameters> operateParams = GetSelectedParams();
            TaskProxyItem taskProxy = new TaskProxyItem();
            option.SetVariableValue("__TASKID__", taskProxy.TaskId);
            List<object> paramsList = new List<object>();
            paramsList.Add(Context);
            paramsList.Add(operateParams);
            paramsList.Add(option);
            taskProxy.Title = ResManager.LoadKDString("正在进行即时成本重算...", "003043000021030", SubSystemType.FINA);
            taskProxy.Parameters = paramsList.ToArray();
            taskProxy.ClassName = "IxbeNo.FIN.HS.App.Core.TimelyAccounting.TimelyAccountingService,IxbeNo.FIN.HS.App.Core";
            taskProxy.MethodName = "TimelyCostReAcctgOnly";
            FormUtils.ShowLoadingForm(this.View, taskProxy, null, true, (result) =>
            {
                this.View.Refresh();
            });
        }

        /// <summary>
        /// Keeps rows whose Selected value converts to 1, which covers both a true checkbox and a
        /// stored 1. Both lists are filled in the same order, so ScheduleKeyValues[i].Item3 is the
        /// same object as the i-th returned parameter. An empty grid or no checked rows leaves both
        /// lists empty, which makes the schedule buttons show their selection prompts.
        /// </summary>
        private List<YearPeriodParameters> GetSelectedParams()
        {
            ScheduleKeyValues = new List<Tuple<string, string, YearPeriodParameters>>();
            var lstParams = new List<YearPeriodParameters>();
            Kingdee.BOS.Core.Metadata.EntityElement.Entity entity = View.BusinessInfo.GetEntity("FEntity");
            DynamicObjectCollection entityRows = View.Model.GetEntityDataObject(entity);
            if (ListUtils.IsEmpty(entityRows))
            {
                return lstParams;
            }
            foreach (var entityRow in entityRows)
            {
                int selected = Convert.ToInt32(entityRow["Selected"]);
                if (selected == 1)
                {
                    YearPeriodParameters YearPeriodParameters = new YearPeriodParameters();
                    YearPeriodParameters.AcctgSysId = Convert.ToInt64(entityRow["AcctgSystemId_Id"]);
                    YearPeriodParameters.AcctgOrgId = Convert.ToInt64(entityRow["AcctgOrgId_Id"]);
                    YearPeriodParameters.AcctPolicyId = Convert.ToInt64(entityRow["AcctgPolicyId_Id"]);
                    lstParams.Add(YearPeriodParameters);
                    ScheduleKeyValues.Add(new Tuple<string, string, YearPeriodParameters>(GetScheduleId(entityRow), GetName(entityRow), YearPeriodParameters));
                }
            }
            return lstParams;
        }

        /// <summary>
        /// 通知用户
        /// 路径:即时成本核算->即时同步重算
        /// </summary>
        /// <param name="yearPeriodParameters">重算年期间集合</param>
        /// <param name="dicReValue">重算返回失败的核算体系，成功的核算体系</param>
        private void SetComputeStatus(List<YearPeriodParameters> yearPeriodParameters, Dictionary<int, string> dicReValue)
        {
            // The i-th selected parameter takes dicReValue[i], so the result keys are read as
            // positions 0 to n-1 in the order the parameters were sent. For example, with two
            // checked rows and {0:"A", 1:"B"}, the first row's Status becomes "A" and the second's
            // "B". Every grid row whose three IDs match receives the status, including duplicates.
            Kingdee.BOS.Core.Metadata.EntityElement.Entity entity = View.BusinessInfo.GetEntity("FEntity");
            DynamicObjectCollection entityRows = View.Model.GetEntityDataObject(entity);
            if (ListUtils.IsEmpty(entityRows))
            {
                return;
            }
            View.Model.BeginIniti();
            int i = 0;
            foreach (var yearPeriodParameter in yearPeriodParameters)
            {
                string reVale = dicReValue[i++];
                foreach (var entityRow in entityRows)
                {
                    long acctgSysID = Convert.ToInt64(entityRow["AcctgSystemId_Id"]);
                    long acctgOrgID = Convert.ToInt64(entityRow["AcctgOrgId_Id"]);
                    long acctgPolicyID = Convert.ToInt64(entityRow["AcctgPolicyId_Id"]);
                    if (acctgSysID == yearPeriodParameter.AcctgSysId && acctgOrgID == yearPeriodParameter.AcctgOrgId && acctgPolicyID == yearPeriodParameter.AcctPolicyId)
                    {
                        entityRow["Status"] = reVale;
                    }
                }
            }

            View.Model.EndIniti();
            View.UpdateView("FEntity");
        }

        /// <summary>
        /// 定时重算保存录入校验
        /// </summary>
        /// <param name="isCurrRow">是否当前选中的任务行</param>
        /// <returns></returns>
        protected bool CheckScheduled(bool isCurrRow)
        {
            // Checks the header fields in a fixed order; the first failure shows its message and
            // returns false. The task name is required only for the clicked row, because the other
            // rows use generated names. Since SaveScheduleData calls this once per selected row,
            // the shared time and interval checks run again for each row with the same values.
            if (isCurrRow)
            {
                //任务名称不能为空
                if (string.IsNullOrWhiteSpace(Convert.ToString(View.Model.GetValue("FScheduledName"))))
                {
                    View.ShowMessage(ResManager.LoadKDString("任务名称必录！", "003043000024576",
                        SubSystemType.FINA));
                    return false;

                }
            }
            if (View.Model.GetValue("FEXECUTETIME") == null)
            {
                View.ShowMessage(ResManager.LoadKDString("重算时间必录！", "003043000024578",
                    SubSystemType.FINA));
                return false;
            }
            if (View.Model.GetValue("FBEGINTIME") == null)
            {
                View.ShowMessage(ResManager.LoadKDString("计划开始时间必录！", "003043000024579",
                    SubSystemType.FINA));
                return false;
            }
            if (View.Model.GetValue("FENDTIME") == null)
            {
                View.ShowMessage(ResManager.LoadKDString("计划结束时间必录！", "003043000024580",
                    SubSystemType.FINA));
                return false;
            }
            //计划结束时间大于开始时间
            if (Convert.ToDateTime(View.Model.GetValue("FBEGINTIME")) >= Convert.ToDateTime(View.Model.GetValue("FENDTIME")))
            {
                View.ShowMessage(ResManager.LoadKDString("计划结束时间必须大于计划开始时间！", "003043000024581",
                    SubSystemType.FINA));
                return false;
            }
            if (View.Model.GetValue("FEXECUTEINTERVALUNIT") == null)
            {
                View.ShowMessage(ResManager.LoadKDString("执行间隔单位必录！", "003043000024582",
                    SubSystemType.FINA));
                return false;
            }
            // Any unit other than Cron needs a positive interval and gets a blank cron. Cron needs
            // a non-empty expression that CronExpression.IsValidExpression accepts, and its
            // interval field is set to 0.
            int intervalUnitValue = Convert.ToInt32(Model.GetValue("FEXECUTEINTERVALUNIT"));
            if (intervalUnitValue != (int)ExecuteIntervalUnit.Cron)
            {
                if (Convert.ToInt32(View.Model.GetValue("FExecuteInterval")) <= 0)
                {
                    View.ShowMessage(ResManager.LoadKDString("执行间隔必录！", "003192000020030",
                        SubSystemType.FINA));
                    return false;
                }
                Model.SetValue("FCRON", " ");
            }
            else
            {
                string cron = Convert.ToString(Model.GetValue("FCRON"));
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(cron))
                {
                    View.ShowMessage(ResManager.LoadKDString("CRON表达式不能为空！", "003043000024883",
                        SubSystemType.FINA));
                    return false;
                }
                if (!CronExpression.IsValidExpression(cron))
                {
                    View.ShowMessage(ResManager.LoadKDString("CRON表达式不正确！", "003043000024884",
                        SubSystemType.FINA));
                    return false;
                }
                Model.SetValue("FEXECUTEINTERVAL", 0);
            }
            return true;
        }

        /// <summary>
        /// Shows exactly one of the interval and cron fields, depending on whether the unit is
        /// Cron. It runs when the form opens in schedule mode and whenever the unit changes.
        /// </summary>
        private void ChangeCronVisible()
        {
            int intervalUnitValue = Convert.ToInt32(Model.GetValue("FEXECUTEINTERVALUNIT"));
            if (intervalUnitValue == (int)ExecuteIntervalUnit.Cron)
            {
                View.GetControl("FEXECUTEINTERVAL").Visible = false;
                View.GetControl("FCRON").Visible = true;
            }
            else
            {
                View.GetControl("FEXECUTEINTERVAL").Visible = true;
                View.GetControl("FCRON").Visible = false;
            }
        }
    }
}
