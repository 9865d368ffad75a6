/*
 * Drives a workflow efficiency report form. It fills a date range and an analysis-type combo,
 * queries the workflow tables for hours spent per process definition, process instance or node
 * instance, and loads the rows into the FEffEntity grid, showing only the columns that fit the
 * chosen type. Each data bind and the search button rerun the query through BindDataAnaly, which
 * picks one of three Bind methods; all three share the base SQL from GetTempTable and the filter
 * from GetSearchFilter. Binding by process definition also builds a pseudonymized text table of
 * node times into _effStr and _userList, which the AI toolbar button hands to a floating report
 * form after permission, privacy and trial checks. A second AI button opens a rejection analysis
 * form with the current filter values.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.AI.DataSecurity;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Log;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Contracts;
using Kingdee.BOS.Workflow.Models.EnumStatus;

namespace Kingdee.BOS.Workflow.PlugIns.ProcManage
{
    /// <summary>
    /// Form plugin whose state lives in four fields: two fixed limits, plus the AI text and user
    /// list that SetEffJson fills and AfterBarItemClick reads.
    /// </summary>
    [HotUpdate]
    [Description("流程智能分析")]
    public class WFEffAnalyPlugin : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// Caps the AI text: SetEffJson takes the first 50 definitions, then at most 2 * 50 = 100
        /// instance rows and 100 node rows.
        /// </summary>
        private int _count = 50;

        /// <summary>
        /// Default look-back in days for the begin date set in AfterCreateNewData.
        /// </summary>
        private int _day = 90;

        /// <summary>
        /// Pseudonymized text table of node times passed to the AI report as "aiStr"; only
        /// SetEffJson writes it, and its early returns leave the value from an earlier call in
        /// place.
        /// </summary>
        private string _effStr = string.Empty;

        /// <summary>
        /// Distinct non-empty receiver names from the last AI text, passed to the AI report as
        /// "userList" and used as the names to pseudonymize.
        /// </summary>
        private List<string> _userList = new List<string>();

        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);
        }

        public override void AfterCreateNewData(EventArgs e)
        {
            base.AfterCreateNewData(e);
            // The begin date keeps the current time of day, but GetSearchFilter formats only the
            // date part, so the filter starts at midnight 90 days back.
            base.Model.SetValue("FBeginDate", DateTime.Now.AddDays(-_day));
            base.Model.SetValue("FEndDate", DateTime.Now);
            // The combo items are filled before the default is set, so the value "0" set next
            // refers to an item the combo lists.
            InitAnalyType();
            View.Model.SetValue("FAnalyType", "0");
        }

        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            // Runs the query on every bind with the current filter values, so the form opens
            // already showing the last 90 days grouped by process definition.
            BindDataAnaly();
        }

        /// <summary>
        /// 工具栏事件
        /// </summary>
        /// <param name="e"></param>
        public override void AfterBarItemClick(AfterBarItemClickEventArgs e)
        {
            base.AfterBarItemClick(e);
            // The three keys are tested independently; each branch returns early on a failed
            // check, which also skips any later branch.
            if (StringUtils.EqualsIgnoreCase(e.BarItemKey, "tbAIAnaly"))
            {
                // First gate: function permission on this item id; CheckRight shows the refusal
                // message itself, so a false result only needs to stop here.
                var permResult = CheckRight("67356f4616bc74", ResManager.LoadKDString("流程效率分析", "00215573000011067", Kingdee.BOS.Resource.SubSystemType.BOS));
                if (!permResult)
                {
                    return;
                }
                var valid = Kingdee.BOS.Business.PlugIn.AI.CommonHelper.CheckAdministratorAIProvacy(View);
                if (!valid)
                {
                    return;
                }
                // The admin privacy check, the trial check and the user privacy check run in this
                // order and any failure stops before the log is written or the form opens; only
                // the trial failure shows a message from this method.
                var hasTrial = AIServiceHelper.IsTrialPeriod(Context);
                if (!hasTrial)
                {
                    View.ShowErrMessage(ResManager.LoadKDString("Administrator尚未开通AI应用,请联系Administrator登录运行时“星空云服务-AI服务”的模块申请试用。", "00215573000009216", Kingdee.BOS.Resource.SubSystemType.BOS), "", MessageBoxType.Advise);
                    return;
                }
                var validAIProvacyPolicy = Kingdee.BOS.Business.PlugIn.AI.CommonHelper.CheckAIProvacyPolicy(View, this.Context.UserId, false);
                if (!validAIProvacyPolicy)
                {
                    return;
                }
                // Logged only after every check has passed, so refused attempts leave no operate
                // log entry.
                this.WriteOperateLog("AIEffAnalysis", ResManager.LoadKDString("流程效率分析", "00215573000011067", Kingdee.BOS.Resource.SubSystemType.BOS));
                // Opens the AI report floating over this page with the text and user list from the
                // last process-definition bind; if that bind produced nothing, the values passed
                // are those from an earlier bind, or the initial empty string and empty list.
                DynamicFormShowParameter para = new DynamicFormShowParameter
                {
                    FormId = "WF_AI_Report",
                    ParentPageId = this.View.PageId,
                };
                para.OpenStyle.ShowType = Kingdee.BOS.Core.DynamicForm.ShowType.Floating;
                para.CustomParams.Add("formId", "WF_EffAnaly");
                para.CustomComplexParams.Add("aiStr", this._effStr);
                para.CustomComplexParams.Add("userList", this._userList);
                this.View.ShowForm(para);
            }
            // Rejection analysis needs only its own permission item here; the AI checks run inside
            // ShowAIDispositionAnalysisForm.
            if (StringUtils.EqualsIgnoreCase(e.BarItemKey, "tbAIDispositionAnalysis"))
            {
                var permResult = CheckRight("67356f7016bc76", ResManager.LoadKDString("驳回原因分析", "00215573000009222", Kingdee.BOS.Resource.SubSystemType.BOS));
                if (!permResult)
                {
                    return;
                }
                ShowAIDispositionAnalysisForm();
            }
            // Refresh reloads the view, which triggers AfterBindData and so requeries with the
            // current filter.
            if (StringUtils.EqualsIgnoreCase( e.BarItemKey,"tbRefresh"))
            {
                View.Refresh();
            }
        }

        /// <summary>
        /// 校验权限
        /// </summary>
        private bool CheckRight(string itemId, string name)
        {
            // Asks for a single permission entry with an empty id under the given item id and
            // caption.
            List<PermissionAuthResult> result = View.Model.FuncPermissionAuth(new string[] { "" }, itemId, name);
            // Only a failed result whose id is the empty string counts as a refusal; any other
            // failed entry in the list is ignored and the method returns true.
            var noPermItem = result.FirstOrDefault(o => StringUtils.EqualsIgnoreCase(o.Id, "") && o.Passed == false);
            if (noPermItem != null)
            {
                View.ShowMessage(noPermItem.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Writes a web operate log entry for the current form, with the given name as both
        /// description and operation name; key is only the logger category used on failure.
        /// </summary>
        private void WriteOperateLog(string key, string name)
        {
            try
            {
                LogObject logObject = new LogObject();
                Form form = this.View.BillBusinessInfo.GetForm();
                logObject.Description = name;
                logObject.Environment = OperatingEnvironment.Web;
                logObject.ObjectTypeId = form.Id;
                logObject.OperateName = name;
                logObject.SubSystemId = form.SubsysId;
                LogServiceHelper.WriteLog(this.Context, logObject);
            }
            catch (Exception ex)
            {
                // A failing log write is recorded and swallowed, so the AI report still opens
                // after a logging error.
                LoggerWithContext.Error(this.Context, key, ex.Message, ex);
            }
        }

        /// <summary>
        /// 点击搜索按钮
        /// </summary>
        /// <param name="e"></param>
        public override void AfterButtonClick(AfterButtonClickEventArgs e)
        {
            base.AfterButtonClick(e);
            // Search reruns the query with the current filters without reloading the form; Reset
            // reloads the whole view instead.
            if (StringUtils.EqualsIgnoreCase(e.Key, "FSearch"))
            {
                BindDataAnaly();
            }
            else if (StringUtils.EqualsIgnoreCase(e.Key, "FReset"))
            {
                View.Refresh();
            }
        }

        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);
            // Restricts the object type lookup to types that have at least one process definition,
            // appended with AND to any filter already present.
            if (StringUtils.EqualsIgnoreCase(e.FieldKey, "FObjectTypes"))
            {
                ListRegularFilterParameter listFilterParameter = e.ListFilterParameter as ListRegularFilterParameter;
                string condition = " FID IN (SELECT FOBJECTTYPEID FROM T_WF_PROCDEF)";
                listFilterParameter.Filter = StringUtils.JoinFilterString(listFilterParameter.Filter, condition, "AND");
            }
        }

        /// <summary>
        /// 初始化分析类别
        /// </summary>
        protected void InitAnalyType()
        {
            // Builds the three analysis types in code: "0" groups by process definition, "1" lists
            // process instances and "2" lists node instances; BindDataAnaly dispatches on these
            // same values.
            List<EnumItem> resultList = new List<EnumItem>();
            resultList.Add(new EnumItem()
            {
                EnumId = "0",
                Value = "0",
                Caption = new LocaleValue(ResManager.LoadKDString("流程名称", "00215573000009209", Kingdee.BOS.Resource.SubSystemType.BOS)),
            });
            resultList.Add(new EnumItem()
            {
                EnumId = "1",
                Value = "1",
                Caption = new LocaleValue(ResManager.LoadKDString("流程实例", "002406030017782", Kingdee.BOS.Resource.SubSystemType.BOS)),
            });
            resultList.Add(new EnumItem()
            {
                EnumId = "2",
                Value = "2",
                Caption = new LocaleValue(ResManager.LoadKDString("节点实例", "00215573000011066", Kingdee.BOS.Resource.SubSystemType.BOS)),
            });
            // Replaces the combo's items at run time; the values must stay in step with the string
            // checks in BindDataAnaly.
            var mode = View.GetControl<ComboFieldEditor>("FAnalyType");
            mode.SetComboItems(resultList);
        }

        protected void BindDataAnaly()
        {
            // Any value other than "0", "1" or "2" matches no branch and leaves the grid as it is.
            var analyType = this.Model.GetValue("FAnalyType").ToString();
            if (analyType == "0")
            {
                BindProcEntity();
            }
            else if (analyType == "1")
            {
                BindProcInstEntity();
            }
            else if (analyType == "2")
            {
                BindActInstEntity();
            }
        }

        /// <summary>
        /// 流程名称
        /// </summary>
        protected void BindProcEntity()
        {
            // Clearing the entry before the loop keeps repeated searches from appending to earlier
            // rows.
            DynamicObjectCollection statData = GetProcCostingTime();
            this.Model.DeleteEntryData("FEffEntity");
            foreach (DynamicObject item in statData)
            {
                // The row count read before CreateNewEntryRow is the index of the row about to be
                // created, e.g. with 3 rows already present the new row is index 3.
                int rowIndex = this.Model.GetEntryRowCount("FEffEntity");
                this.Model.CreateNewEntryRow("FEffEntity");
                this.Model.SetValue("FORG_NAME", item["FORG_NAME"], rowIndex);
                this.Model.SetValue("FOBJECT_TYPE", item["FOBJECT_TYPE"], rowIndex);
                this.Model.SetValue("FTEMPLATE_NAME", item["FTEMPLATE_NAME"], rowIndex);
                this.Model.SetValue("FPRO_NAME", item["FPRO_NAME"], rowIndex);
                // Instance count and average hours come from GetProcCostingTime; a null hours
                // value becomes 0 through ToDecimal's default.
                this.Model.SetValue("FPROCINST_COUNT", Convert.ToInt32(item["FPROCINST_COUNT"]), rowIndex);
                this.Model.SetValue("FPROCWORKING_HOURS", ObjectUtils.ToDecimal(item["FPROCWORKING_HOURS"], 0), rowIndex);
            }
            // Definition view shows the instance count and process hours and hides every
            // per-instance and per-node column.
            this.View.GetControl("FBILL_NO").Visible = false;
            this.View.GetControl("FPROC_INST").Visible = false;
            this.View.GetControl("FPROCINST_COUNT").Visible = true;
            this.View.GetControl("FPRO_STATUS_NAME").Visible = false;
            this.View.GetControl("FACT_NAME").Visible = false;
            this.View.GetControl("FACTINST_COUNT").Visible = false;
            this.View.GetControl("FRECEIVER_NAME").Visible = false;
            this.View.GetControl("FPROCWORKING_HOURS").Visible = true;
            this.View.GetControl("FWORKING_HOURS").Visible = false;
            this.View.UpdateView("FEffEntity");
            // Only this analysis type refreshes the AI text, and it does so after the grid is
            // shown, passing the definition rows already fetched.
            SetEffJson(statData);
        }

        /// <summary>
        /// 流程实例
        /// </summary>
        protected void BindProcInstEntity()
        {
            // One row per process instance; the process hours are the instance's own cost hours
            // when positive, otherwise the sum of its node hours.
            DynamicObjectCollection statData = GetProcInstCostingTime();
            this.Model.DeleteEntryData("FEffEntity");
            foreach (DynamicObject item in statData)
            {
                int rowIndex = this.Model.GetEntryRowCount("FEffEntity");
                this.Model.CreateNewEntryRow("FEffEntity");
                this.Model.SetValue("FORG_NAME", item["FORG_NAME"], rowIndex);
                this.Model.SetValue("FOBJECT_TYPE", item["FOBJECT_TYPE"], rowIndex);
                this.Model.SetValue("FBILL_NO", item["FBILL_NO"], rowIndex);
                this.Model.SetValue("FTEMPLATE_NAME", item["FTEMPLATE_NAME"], rowIndex);
                this.Model.SetValue("FPRO_NAME", item["FPRO_NAME"], rowIndex);
                this.Model.SetValue("FPROC_INST", item["FPROC_INST"], rowIndex);
                // The numeric status is turned into localized text by GetProcStatus; a value with
                // no matching case shows as an empty string.
                this.Model.SetValue("FPRO_STATUS_NAME", GetProcStatus(Convert.ToInt32(item["FPRO_STATUS"])), rowIndex);
                this.Model.SetValue("FACTINST_COUNT", Convert.ToInt32(item["FACTINST_COUNT"]), rowIndex);
                this.Model.SetValue("FPROCWORKING_HOURS", ObjectUtils.ToDecimal(item["FPROCWORKING_HOURS"], 0), rowIndex);
            }
            // Instance view hides the node columns and the definition-level instance count, and
            // shows bill number, instance, status and node count.
            this.View.GetControl("FBILL_NO").Visible = true;
            this.View.GetControl("FPROC_INST").Visible = true;
            this.View.GetControl("FPROCINST_COUNT").Visible = false;
            this.View.GetControl("FPRO_STATUS_NAME").Visible = true;
            this.View.GetControl("FACT_NAME").Visible = false;
            this.View.GetControl("FACTINST_COUNT").Visible = true;
            this.View.GetControl("FRECEIVER_NAME").Visible = false;
            this.View.GetControl("FPROCWORKING_HOURS").Visible = true;
            this.View.GetControl("FWORKING_HOURS").Visible = false;
            this.View.UpdateView("FEffEntity");
        }

        /// <summary>
        /// 节点实例
        /// </summary>
        protected void BindActInstEntity()
        {
            // Node rows come from GetActCostingTime, whose receiver names, node counts and hours
            // have already been adjusted per receiver.
            DynamicObjectCollection statData = GetActCostingTime();
            this.Model.DeleteEntryData("FEffEntity");
            foreach (DynamicObject item in statData)
            {
                int rowIndex = this.Model.GetEntryRowCount("FEffEntity");
                this.Model.CreateNewEntryRow("FEffEntity");
                this.Model.SetValue("FORG_NAME", item["FORG_NAME"], rowIndex);
                this.Model.SetValue("FOBJECT_TYPE", item["FOBJECT_TYPE"], rowIndex);
                this.Model.SetValue("FBILL_NO", item["FBILL_NO"], rowIndex);
                this.Model.SetValue("FTEMPLATE_NAME", item["FTEMPLATE_NAME"], rowIndex);
                this.Model.SetValue("FPRO_NAME", item["FPRO_NAME"], rowIndex);
                this.Model.SetValue("FPROC_INST", item["FPROC_INST"], rowIndex);
                this.Model.SetValue("FPRO_STATUS_NAME", GetProcStatus(Convert.ToInt32(item["FPRO_STATUS"])), rowIndex);
                this.Model.SetValue("FACT_NAME", item["FACT_NAME"], rowIndex);
                this.Model.SetValue("FACTINST_COUNT", Convert.ToInt32(item["FACTINST_COUNT"]), rowIndex);
                this.Model.SetValue("FRECEIVER_NAME", item["FRECEIVER_NAME"], rowIndex);
                this.Model.SetValue("FWORKING_HOURS", ObjectUtils.ToDecimal(item["FWORKING_HOURS"], 0), rowIndex);
            }
            // Node view shows every per-node column and swaps process hours for node hours.
            this.View.GetControl("FBILL_NO").Visible = true;
            this.View.GetControl("FPROC_INST").Visible = true;
            this.View.GetControl("FPROCINST_COUNT").Visible = false;
            this.View.GetControl("FPRO_STATUS_NAME").Visible = true;
            this.View.GetControl("FACT_NAME").Visible = true;
            this.View.GetControl("FACTINST_COUNT").Visible = true;
            this.View.GetControl("FRECEIVER_NAME").Visible = true;
            this.View.GetControl("FPROCWORKING_HOURS").Visible = false;
            this.View.GetControl("FWORKING_HOURS").Visible = true;
            this.View.UpdateView("FEffEntity");
        }

        /// <summary>
        /// Builds the text handed to the AI report from the definition rows: it takes the top
        /// definitions, runs the instance and node queries again, and keeps only node rows
        /// belonging to the chosen definitions. Example: with 70 definitions it keeps the first 50
        /// by average hours, then up to 100 instances of those 50, then up to 100 node rows of
        /// those instances. Empty definition rows or no matching node rows return early and leave
        /// both fields unchanged.
        /// </summary>
        protected void SetEffJson(DynamicObjectCollection statData)
        {
            if (ListUtils.IsEmpty(statData))
            {
                return;
            }
            // The definition rows arrive sorted by average hours descending, so Take keeps the
            // slowest definitions.
            DynamicObject[] statDataArr = statData.Take(_count).ToArray();
            // The instance and node queries run again over the same filter; both come back sorted
            // by hours descending, so each Take below keeps the slowest rows.
            DynamicObject[] procStatData = GetProcInstCostingTime().ToArray();
            DynamicObject[] actStatData = GetActCostingTime().ToArray();
            var procDefIds = statDataArr.Select(x => Convert.ToString(x["FPROCDEFID"])).ToList();
            var procStat = procStatData.Where(x => procDefIds.Contains(Convert.ToString(x["FPROCDEFID"]))).Take(_count * 2).ToArray();
            var procNumbers = procStat.Select(x => Convert.ToString(x["FPROC_INST"])).ToList();
            // Node rows are matched by instance number string, so only nodes of the kept instances
            // are described.
            var actStat = actStatData.Where(x => procNumbers.Contains(Convert.ToString(x["FPROC_INST"]))).Take(_count * 2).ToArray();
            if (ListUtils.IsEmpty(actStat))
            {
                return;
            }
            // These captions form the header row of the text table, joined by single spaces like
            // the data rows.
            var forgName = "组织名称";
            var objName = "单据";
            var billName = "单据编号";
            var tempName = "流程模板名称";
            var proName = "流程名称";
            var proStatus = "流程状态";
            var actName = "节点名称";
            var procName = "处理人";
            var procWorkingName = "节点实例耗时（小时）";
            StringBuilder sb = new StringBuilder();
            // The text starts with an empty line, then the header, then one line per node row.
            sb.AppendLine(string.Empty);
            sb.AppendLine(forgName + " " + objName + " " + billName + " " + tempName + " " + proName + " " + proStatus + " " + actName + " " + procName + " " + procWorkingName + "");
            foreach (var item in actStat)
            {
                // Each node line holds the values in header order; hours are converted to decimal
                // with 0 as default and rounded to two places, e.g. 1.23456 becomes 1.23.
                sb.AppendLine(ObjectUtils.GetString(item["FORG_NAME"]) + " " + ObjectUtils.GetString(item["FOBJECT_TYPE"]) + " " + ObjectUtils.GetString(item["FBill_NO"]) + " " + ObjectUtils.GetString(item["FTEMPLATE_NAME"]) + " " + ObjectUtils.GetString(item["FPRO_NAME"]) + "  " + GetProcStatus(Convert.ToInt32(item["FPRO_STATUS"])) + " " + ObjectUtils.GetString(item["FACT_NAME"]) + " " + ObjectUtils.GetString(item["FRECEIVER_NAME"]) + " " + Math.Round(ObjectUtils.ToDecimal(ObjectUtils.GetString(item["FWORKING_HOURS"]), 0), 2));
            }
            _effStr = sb.ToString();
            _userList.Clear();
            // The name list is rebuilt from the node rows actually written, skipping empty names
            // and keeping each name once.
            _userList = actStat.Where(x => !StringUtils.IsEmpty(Convert.ToString(x["FRECEIVER_NAME"]))).Select(x => Convert.ToString(x["FRECEIVER_NAME"])).Distinct().ToList();
            // The pseudonymizer receives the name list and the finished text, and its first result
            // replaces the text, so the report gets the processed table rather than the raw one.
            var pseudonymization = new Pseudonymization(_userList, "");
            _effStr = pseudonymization.Done(new List<string>() { _effStr }).FirstOrDefault();
        }

        protected string GetSearchFilter(string date, string fid)
        {
            string filterStr = string.Empty;
            // A missing date falls back to DateTime.MinValue instead of failing the conversion.
            DateTime beginDate = this.Model.GetValue("FBeginDate") != null ? Convert.ToDateTime(this.Model.GetValue("FBeginDate")) : DateTime.MinValue;
            DateTime endDate = this.Model.GetValue("FEndDate") != null ? Convert.ToDateTime(this.Model.GetValue("FEndDate")) : DateTime.MinValue;
            // The end bound is the day after the end date at midnight with a strict less-than, so
            // the whole end day is included; e.g. an end date at 15:00 on day D gives a bound of
            // D+1 00:00.
            filterStr = string.Format(" and {0} >= {1} and {0} < {2} ", date, "{TS '" + beginDate.ToString("yyyy-MM-dd") + "' }", "{TS '" + endDate.Date.AddDays(1).ToString("yyyy-MM-dd") + "' }");
            var objectTypes = this.Model.GetValue("FObjectTypes") as DynamicObjectCollection;
            if (!ListUtils.IsEmpty(objectTypes))
            {
                // Each selected object type id is quoted with inner single quotes doubled before
                // it goes into the IN list; with nothing selected no type condition is added.
                string fidStr = string.Join(",", objectTypes.Select(x => "'" + x["FObjectTypes_Id"].ToString().Replace("'", "''") + "'"));
                filterStr += string.Format(" and {0} in ({1})", fid, fidStr);
            }
            return filterStr;
        }

        /// <summary>
        /// 获取临时表语句
        /// </summary>
        /// <returns></returns>
        protected string GetTempTable()
        {
            // Base query with one row per node instance, assignment and approval item combination,
            // carrying localized names through @FLOCALEID. Node hours use the assignment's
            // positive cost hours, else 0.0001 when a calendar id is set, else the minutes between
            // creation and completion divided by 60 with 0.0001 as the floor; e.g. 90 minutes
            // gives 1.5 and 0 minutes gives 0.0001. The bill number is the part of the instance
            // number before the first underscore.
            string tmpSql = @"SELECT T.FTMPID,ORGL.FORGID,A.FACTIVITYID,P.FPROCDEFID,ORGL.FNAME AS FORG_NAME,
                       OL.FNAME AS FOBJECT_TYPE,
                       SUBSTRING(P.FNUMBER,1,CHARINDEX('_',P.FNUMBER)-1) AS FBILL_NO,
                       T.FNUMBER AS FTEMPLATE_NAME,
                       DL.FDISPLAYNAME AS FPRO_NAME,
                       P.FNUMBER AS FPROC_INST,
                       AL.FACTNAME AS FACT_NAME,
                       U.FNAME AS FRECEIVER_NAME,
                       P.FSTATUS AS FPRO_STATUS,
                       CASE WHEN APPS.FCOSTHOURS > 0 THEN APPS.FCOSTHOURS ELSE (CASE WHEN ISNULL(APPS.FCALENDARID,0)>0 THEN 0.0001 ELSE (CASE WHEN (DATEDIFF(N,A.FCREATETIME,A.FCOMPLETEDTIME)*1.00/60) < 0.0001 THEN 0.0001 ELSE (DATEDIFF(N,A.FCREATETIME,A.FCOMPLETEDTIME)*1.00/60) END)END) END AS FWORKING_HOURS,
                       A.FCREATETIME AS FCREATE_TIME,
                       A.FCOMPLETEDTIME AS FCOMPLETED_TIME,
                       P.FCOSTHOURS AS FPROCWORKING_HOURS  
                 FROM T_WF_TEMPLATE T 
                   INNER JOIN V_WF_PROCINSTMG P ON T.FTMPID=P.FTMPID
                   INNER JOIN V_WF_ACTINSTMG A ON P.FPROCINSTID=A.FPROCINSTID
                   left JOIN V_WF_ACTINSTMG_L AL ON A.FACTINSTID=AL.FACTINSTID AND AL.FLOCALEID=@FLOCALEID
                   LEFT JOIN V_WF_ASSIGNMG S ON A.FACTINSTID=S.FACTINSTID
                   LEFT JOIN V_WF_APPROVALASSIGNMG APPS ON S.FASSIGNID=APPS.FASSIGNID
                   LEFT JOIN V_WF_APPROVALITEMMG APPI ON APPS.FAPPROVALASSIGNID=APPI.FAPPROVALASSIGNID and APPI.FSTATUS='1'
                   LEFT JOIN T_SEC_USER U ON U.FUSERID=APPI.FRECEIVERID
                   LEFT JOIN T_WF_PROCDEF_L DL ON DL.FPROCDEFID=P.FPROCDEFID AND DL.FLOCALEID=@FLOCALEID
                   LEFT JOIN T_META_OBJECTTYPE O ON T.FFORMID=O.FID
                   LEFT JOIN T_META_OBJECTTYPE_L  OL ON O.FID=OL.FID AND OL.FLOCALEID=@FLOCALEID
                   LEFT JOIN T_ORG_ORGANIZATIONS_l ORGL ON ORGL.FORGID=T.FORGID AND ORGL.FLOCALEID=@FLOCALEID
                   WHERE A.FSTATUS = '1'";
            // Dates filter on the process instance's creation time and object types on the
            // template's form id; the result is wrapped as a subquery by every caller.
            tmpSql += GetSearchFilter("P.FCreateTime", "O.FID");
            return tmpSql;
        }

        /// <summary>
        /// 流程名称
        /// </summary>
        /// <returns></returns>
        protected DynamicObjectCollection GetProcCostingTime()
        {
            string tmpSql = GetTempTable();
            // Two levels of grouping: the inner level gives each process instance its hours (own
            // cost hours when positive, else the sum of node hours), the outer level groups by
            // definition with the instance count and the average of those hours. Example:
            // instances of 2 and 4 hours give a count of 2 and an average of 3.
            string sql = string.Format(@"SELECT FORGID,FORG_NAME,FOBJECT_TYPE,FTEMPLATE_NAME,FPROCDEFID,FPRO_NAME, 
                            COUNT(FPROC_INST) AS FPROCINST_COUNT,
                            AVG(FPROCWORKING_HOURS) AS FPROCWORKING_HOURS
                            FROM (
                                SELECT FORGID,FORG_NAME,FOBJECT_TYPE,FBILL_NO,FTMPID,FTEMPLATE_NAME,FPROCDEFID,FPRO_NAME,FPROC_INST,FPRO_STATUS,
                                COUNT(FACTIVITYID) AS FACTINST_COUNT,
                                CASE WHEN FPROCWORKING_HOURS > 0 THEN ROUND(FPROCWORKING_HOURS,10) ELSE ROUND(SUM(FWORKING_HOURS),10) END AS FPROCWORKING_HOURS
                                FROM ({0}) AS T 
                                GROUP BY FORGID,FORG_NAME,FOBJECT_TYPE,FBILL_NO,FTMPID,FTEMPLATE_NAME,FPROCDEFID,FPRO_NAME,
                                FPROC_INST,FPROCWORKING_HOURS,FPRO_STATUS
                            ) AS T 
                            GROUP BY FORGID,FORG_NAME,FOBJECT_TYPE,FTMPID,FTEMPLATE_NAME,FPROCDEFID,FPRO_NAME
                            order by FPROCWORKING_HOURS desc", tmpSql);
            // Each query passes the user's locale id so the localized joins in the base SQL pick
            // one language.
            var param = new SqlParam[]
                   {
                    new SqlParam("@FLOCALEID", KDDbType.Int32, Context.UserLocale.LCID),
                   };
            var item = DBServiceHelper.ExecuteDynamicObject(Context, sql, null, null, CommandType.Text, param);
            return item;
        }

        /// <summary>
        /// 流程实例
        /// </summary>
        /// <returns></returns>
        protected DynamicObjectCollection GetProcInstCostingTime()
        {
            string tmpSql = GetTempTable();
            // Same per-instance grouping as the inner level of GetProcCostingTime, with a count of
            // node rows per instance, sorted by hours descending.
            string sql = string.Format(@"SELECT FORGID,FORG_NAME,FOBJECT_TYPE,FBILL_NO,FTMPID,FTEMPLATE_NAME,FPROCDEFID,FPRO_NAME,FPROC_INST,FPRO_STATUS,
                            COUNT(FACTIVITYID) AS FACTINST_COUNT,
                            CASE WHEN FPROCWORKING_HOURS > 0 THEN ROUND(FPROCWORKING_HOURS,10) ELSE ROUND(SUM(FWORKING_HOURS),10) END AS FPROCWORKING_HOURS
                            FROM ({0}) AS T 
                            GROUP BY FORGID,FORG_NAME,FOBJECT_TYPE,FBILL_NO,FTMPID,FTEMPLATE_NAME,FPROCDEFID,FPRO_NAME,
                            FPROC_INST,FPROCWORKING_HOURS,FPRO_STATUS
                            order by FPROCWORKING_HOURS desc", tmpSql);
            var param = new SqlParam[]
                   {
                    new SqlParam("@FLOCALEID", KDDbType.Int32, Context.UserLocale.LCID),
                   };
            var item = DBServiceHelper.ExecuteDynamicObject(Context, sql, null, null, CommandType.Text, param);
            return item;
        }

        /// <summary>
        /// 节点实例
        /// </summary>
        /// <returns></returns>
        protected DynamicObjectCollection GetActCostingTime()
        {
            string tmpSql = GetTempTable();
            // Groups per node while also grouping by node hours, and takes the largest receiver
            // name, the summed hours and the earliest and latest times per group; receivers and
            // per-node figures are corrected in the loops below.
            string sql = string.Format(@"SELECT FTMPID,FORGID,FPROCDEFID,FACTIVITYID,FORG_NAME,FOBJECT_TYPE,FBILL_NO,FTEMPLATE_NAME,
                            FPRO_NAME,FPROC_INST,FPRO_STATUS,FACT_NAME,FPROCWORKING_HOURS,
                            COUNT(FPROC_INST) AS FPROCINST_COUNT,
                            COUNT(FACTIVITYID) AS FACTINST_COUNT,
                            MAX(FRECEIVER_NAME) AS FRECEIVER_NAME,
                            SUM(FWORKING_HOURS) AS FWORKING_HOURS,
                            MAX(FCOMPLETED_TIME) AS FCOMPLETED_TIME,
                            MIN(FCREATE_TIME) AS FCREATE_TIME 
                            FROM ({0}) AS T 
                            GROUP BY FORGID,FORG_NAME,FOBJECT_TYPE,FBILL_NO,FTMPID,FTEMPLATE_NAME,FPROCDEFID,FPRO_NAME,
                            FPROC_INST,FPROCWORKING_HOURS,FPRO_STATUS,FACT_NAME,FACTIVITYID,FWORKING_HOURS
                            ORDER BY FWORKING_HOURS desc", tmpSql);
            var param = new SqlParam[]
                   {
                    new SqlParam("@FLOCALEID", KDDbType.Int32, Context.UserLocale.LCID),
                   };
            var item = DBServiceHelper.ExecuteDynamicObject(Context, sql, null, null, CommandType.Text, param);

            // Second query over the same base SQL, limited to rows whose process status is 1 or 4,
            // to find the receivers per node.
            string receiverSql = string.Format(@"SELECT FPROC_INST,FACTIVITYID,FRECEIVER_NAME,FCOMPLETED_TIME FROM ({0}) AS T WHERE FPRO_STATUS = 1 OR FPRO_STATUS = 4 ORDER BY FPROC_INST,FACTIVITYID ", tmpSql);
            var reItem = DBServiceHelper.ExecuteDynamicObject(Context, receiverSql, null, null, CommandType.Text, param);
            Dictionary<string, List<string>> receiverDic = new Dictionary<string, List<string>>();
            if (!ListUtils.IsEmpty(reItem))
            {
                // Rows are grouped by instance number, then by node id within each instance.
                var groupItem = from t in reItem
                                group t by t["FPROC_INST"] into r
                                orderby r.Key
                                select r;

                foreach (var procItem in groupItem)
                {
                    var groupAct = from r in procItem
                                   group r by r["FACTIVITYID"] into k
                                   orderby k.Key
                                   select k;
                    foreach (var actItem in groupAct)
                    {
                        // Within a node, rows are grouped by completion time and sorted newest
                        // first, so firstItem[0] holds the rows that completed last.
                        var firstItem = actItem.GroupBy(r => r["FCOMPLETED_TIME"]).OrderByDescending(r => r.Key).ToList();
                        if (!ListUtils.IsEmpty(firstItem))
                        {
                            //获取分组一条actid
                            var id = firstItem[0].Select(r => ObjectUtils.Object2String(r["FPROC_INST"])).FirstOrDefault();
                            var activityId = firstItem[0].Select(r => ObjectUtils.Object2String(r["FACTIVITYID"])).FirstOrDefault();
                            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(id) && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(activityId))
                            {
                                var receivers = new string[] { };//节点为完成状态，且结束时间最近时的处理人
                                // Receivers are taken only from that latest group, skipping empty
                                // names and keeping each name once.
                                receivers = firstItem[0].Where(r => !ObjectUtils.IsNullOrEmptyOrWhiteSpace(ObjectUtils.Object2String(r["FRECEIVER_NAME"]))).Select(r => ObjectUtils.Object2String(r["FRECEIVER_NAME"])).Distinct().ToArray();
                                
                                if (!ListUtils.IsEmpty(receivers))
                                {
                                    List<string> receiverList = new List<string>(receivers);
                                    if(!ObjectUtils.IsNullOrEmptyOrWhiteSpace(receiverList))
                                    {
                                        // The key joins instance number and node id with an
                                        // underscore; the final loop builds the same key to find
                                        // each node row's receivers.
                                        receiverDic[id+"_"+ activityId]= receiverList;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            foreach (var pc in item)
            {
                // Rows with no receivers found keep the values from the grouped query unchanged.
                string key =Convert.ToString(pc["FPROC_INST"]) + "_" + Convert.ToString(pc["FACTIVITYID"]);
                if (receiverDic.ContainsKey(key))
                {
                    // Receiver names are joined with commas, e.g. two receivers become "A,B".
                    pc["FRECEIVER_NAME"] = receiverDic.ContainsKey(key) ? string.Join(",", receiverDic[key]) : string.Empty;
                    // Node count and hours are divided by the number of receivers found; the count
                    // uses integer division, e.g. a count of 3 with 2 receivers becomes 1, while
                    // hours of 3.0 become 1.5. Null values are treated as 0 first.
                    int recount = receiverDic.ContainsKey(key) ? receiverDic[key].Count : 1;
                    pc["FACTINST_COUNT"] =Convert.ToInt32(ObjectUtils.IsNullOrEmptyOrWhiteSpace( pc["FACTINST_COUNT"])? 0: pc["FACTINST_COUNT"]) / recount;
                    pc["FWORKING_HOURS"] =Convert.ToDecimal(ObjectUtils.IsNullOrEmptyOrWhiteSpace(pc["FWORKING_HOURS"]) ? 0 : pc["FWORKING_HOURS"]) / recount;
                }
            }
            return item;
        }

        /// <summary>
        /// Maps a ProcessStatus value to localized text for the grid and the AI table; any other
        /// value returns an empty string.
        /// </summary>
        internal string GetProcStatus(int val)
        {
            string ltxt = string.Empty;
            switch (val)
            {
                case (int)ProcessStatus.ptInitialize:
                    ltxt = ResManager.LoadKDString("准备", "0025669000010754", Kingdee.BOS.Resource.SubSystemType.BOS);
                    break;
                case (int)ProcessStatus.ptFinish:
                    ltxt = ResManager.LoadKDString("完成", "002525030016420", Kingdee.BOS.Resource.SubSystemType.BOS);
                    break;
                case (int)ProcessStatus.ptRunning:
                    ltxt = ResManager.LoadKDString("运行中", "0025669000008873", Kingdee.BOS.Resource.SubSystemType.BOS);
                    break;
                case (int)ProcessStatus.ptPanding:
                    ltxt = ResManager.LoadKDString("挂起", "0025669000008874", Kingdee.BOS.Resource.SubSystemType.BOS);
                    break;
                case (int)ProcessStatus.ptStop:
                    ltxt = ResManager.LoadKDString("终止", "002525030024081", Kingdee.BOS.Resource.SubSystemType.BOS);
                    break;
                case (int)ProcessStatus.ptTerminate:
                    ltxt = ResManager.LoadKDString("暂停", "002525030024075", Kingdee.BOS.Resource.SubSystemType.BOS);
                    break;
            }
            return ltxt;
        }

        /// <summary>
        /// Runs the same admin privacy, trial and user privacy checks as the efficiency button, but
        /// writes no operate log, then opens the rejection analysis in a new tab with the current
        /// object types and date range.
        /// </summary>
        private void ShowAIDispositionAnalysisForm()
        {
            var valid = Kingdee.BOS.Business.PlugIn.AI.CommonHelper.CheckAdministratorAIProvacy(View);
            if (!valid)
            {
                return;
            }
            var hasTrial = AIServiceHelper.IsTrialPeriod(Context);
            if (!hasTrial)
            {
                View.ShowErrMessage(ResManager.LoadKDString("Administrator尚未开通AI应用,请联系Administrator登录运行时“星空云服务-AI服务”的模块申请试用。", "00215573000009216", Kingdee.BOS.Resource.SubSystemType.BOS), "", MessageBoxType.Advise);
                return;
            }
            var validAIProvacyPolicy = Kingdee.BOS.Business.PlugIn.AI.CommonHelper.CheckAIProvacyPolicy(View, this.Context.UserId, false);
            if (!validAIProvacyPolicy)
            {
                return;
            }
            // The form id and parameter names here are the keys the rejection analysis form reads;
            // changing them breaks that hand-off.
            var fromParameter = new DynamicFormShowParameter();
            fromParameter.FormId = "WF_RejectAnalysis";
            fromParameter.ParentPageId = View.PageId;
            fromParameter.OpenStyle.ShowType = Kingdee.BOS.Core.DynamicForm.ShowType.MainNewTabPageForCurrentForm;
            //表单名称
            var formIds = this.Model.GetValue("FObjectTypes") as DynamicObjectCollection;
            if (!ListUtils.IsEmpty(formIds))
            {
                // Ids and names are read from each selected row's referenced object and joined
                // with commas in the same order, so the two lists line up by position.
                string formIdStr = string.Join(",", formIds.Select(o => ((DynamicObject)o["FObjectTypes"])["Id"]));
                string formNameStr = string.Join(",", formIds.Select(o => ((DynamicObject)o["FObjectTypes"])["Name"]));
                fromParameter.CustomParams.Add("Qc_FormIds", formIdStr);
                fromParameter.CustomParams.Add("Qc_FormNames", formNameStr);
            }
            //创建时间
            DateTime beginTime = Convert.ToDateTime(this.Model.GetValue("FBeginDate"));
            string beginDate = beginTime.ToString("yyyy-MM-dd");
            // The end date is sent with 23:59:59 so that the whole last day is included; a null
            // date converts to DateTime.MinValue.
            string endDate = Convert.ToDateTime(this.Model.GetValue("FEndDate")).ToString("yyyy-MM-dd 23:59:59");
            fromParameter.CustomParams.Add("Qc_ProcInstBeginCreateTime", beginDate);
            fromParameter.CustomParams.Add("Qc_ProcInstEndCreateTime", endDate);
            
            View.ShowForm(fromParameter);
        }
    }
}
