/*
 * Drives a workflow dashboard form. On initialization it checks whether the user may view the
 * process management center, and every button click or field change tests that flag first, showing
 * a notice instead when it is false. Button clicks map the clicked key to a target form id, an
 * optional status and an open style, and ShowForm then opens a report, bill or list in a new main
 * tab. The Bind methods fill three count labels, two bar charts and two entry grids from SQL run
 * through DBServiceHelper. Those queries share _count as the row limit and _day as the look-back
 * window that GetSearchFilter turns into a date range.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using System.Collections.ObjectModel;
using Kingdee.BOS.Orm.DataEntity;
using System.ComponentModel;
using Kingdee.BOS.Util;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Log;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Resource;
using System.Linq;
using Kingdee.BOS.Core.Report;

namespace Kingdee.BOS.Workflow.PlugIns.ProcManage
{
    /// <summary>
    /// 流程看板
    /// </summary>
    [Description("工作流看板"), HotUpdate]
    public class WFBoardBaseEdit : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// 查看流程设计
        /// </summary>
        private const string Cst_FOpenWFDesign = "FOpenWFDesign";
        /// <summary>
        /// 查看流程配置
        /// </summary>
        private const string Cst_FOpenWFConfig = "FOpenWFConfig";
        /// <summary>
        /// 打开流程管理
        /// </summary>
        private const string Cst_FOpenWFManage = "FOpenWFManage";
        /// <summary>
        /// 打开流程看板
        /// </summary>
        private const string Cst_FOpenWFBoard = "FOpenWFBoard";
        /// <summary>
        /// 运行中的流程数量
        /// </summary>
        private const string Cst_FWFRunningNumber = "FWFRunningNumber";
        /// <summary>
        /// 完成的流程数量
        /// </summary>
        private const string Cst_FWFCompletedNumber = "FWFCompletedNumber";
        /// <summary>
        /// 异常的流程数量
        /// </summary>
        private const string Cst_FWFExceptionNumber = "FWFExceptionNumber";
        /// <summary>
        /// 运行中的流程列表
        /// </summary>
        private const string Cst_FWFRunning = "FWFRunning";
        /// <summary>
        /// 完成的流程列表
        /// </summary>
        private const string Cst_FWFCompleted = "FWFCompleted";
        /// <summary>
        /// 异常的流程列表
        /// </summary>
        private const string Cst_FWFException = "FWFException";

        /// <summary>
        /// 记录数目
        /// </summary>
        private int _count = 10;

        /// <summary>
        /// 指定日期之前的数据
        /// </summary>
        private int _day = 7;

        /// <summary>
        /// 超时缓冲时间
        /// </summary>
        private int _minuteCount = 30;

        /// <summary>
        /// Set once in OnInitialize. ButtonClick and DataChanged return early with the
        /// no-permission notice while it is false, so no form opens and no widget is rebound.
        /// </summary>
        protected bool IsShowBoard = false;

        /// <summary>
        /// Calls the base first, then asks the permission service whether the current context
        /// passes the given function permission item on the business object WF_ProcManager. Only
        /// the Passed flag of the result is kept.
        /// </summary>
        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);
            //自由工作流【流程管理中心】
            IsShowBoard = PermissionServiceHelper.FuncPermissionAuth(base.Context, new BusinessObject { Id = "WF_ProcManager" }, "6e44119a58cb4a8e86f6c385e14a17ad").Passed;
        }

        #region 注册事件
        /// <summary>
        /// The override has an empty body, so binding data fills no chart, label or grid. The Bind
        /// methods below run only when something calls them, as DataChanged does.
        /// </summary>
        public override void AfterBindData(EventArgs e)
        {
        }
        #endregion

        #region event handle
        /// <summary>
        /// 提示无权限
        /// </summary>
        protected void ShowBoard()
        {
            // The text is loaded through ResManager by resource id for the workflow subsystem, so
            // the user sees it in their own language, shown as a notice box.
            View.ShowMessage(ResManager.LoadKDString("您没有权限对象【流程管理中心】的查看权限，无法使用该功能，请联系管理员！", "002406030049107", SubSystemType.WORKFLOW), MessageBoxType.Notice);
        }

        /// <summary>
        /// 设置按钮样式
        /// </summary>
        /// <param name="key"></param>
        protected void SetBtnStyle(string key)
        {
            // The untyped lookup is a probe, so a key with no matching control is skipped instead
            // of styled. The typed Button lookup then sets the style property.
            Control control = View.GetControl(key);
            if (control != null)
            {
                //设置按钮样式
                (View.GetControl<Button>(key)).SetCustomPropertyValue("Stylekey", "kd-h5cardconsole-refreshbtn");
            }
        }

        /// <summary>
        /// 设置链接按钮
        /// </summary>
        /// <param name="key"></param>
        /// <param name="imgUrl"></param>
        /// <param name="text"></param>
        /// <param name="enable"></param>
        protected void SetLinkBtnStyle(string key, string imgUrl, string text, bool enable)
        {
            // No null check here, so the key must name a control on the view. The icon, style key
            // and hover back color are set before text and state.
            Control control = View.GetControl(key);
            control.SetCustomPropertyValue("Icon", imgUrl);
            control.SetCustomPropertyValue("StyleKey", "ImageHyperlinkButtonStyle");
            control.SetCustomPropertyValue("HoverOuterBackColor", "#00FBF2CD");

            // The caption is replaced only when text has visible characters, so passing an empty
            // or blank string keeps the caption from the form design. Enabled and visibility are
            // set in every case.
            if (!(text.IsNullOrEmptyOrWhiteSpace()))
            {
                control.Text = text;
            }

            control.Enabled = enable;
            control.Visible = true;
        }

        /// <summary>
        /// 设置链接按钮
        /// </summary>
        /// <param name="key"></param>
        /// <param name="color"></param>
        /// <param name="fontSize"></param>
        protected void SetLinkBtnStyle(string key, string color, int fontSize)
        {
            Control control = View.GetControl(key);

            // HTML5 clients get a single inline CSS string. For example, color "#FF0000" and
            // fontSize 14 give "text-align:center;color:#FF0000;font-size:14px;", while an empty
            // color and size 0 leave only "text-align:center;".
            if (View.ClientType == ClientType.Html5)
            {
                control.SetCustomPropertyValue("StyleKey", "TextHyperlinkButtonContentVerticalCenterStyle");
                string style = "text-align:center;";

                if (!StringUtils.IsEmpty(color))
                {
                    style += $"color:{color};";
                }

                if (fontSize > 0)
                {
                    style += $"font-size:{fontSize}px;";
                }

                control.InvokeControlMethod("setInlineStyleValue", style);
            }
            else
            {
                // Other clients get a style key and a FontSize property. Color is not applied on
                // this path, and fontSize is passed as given, even when it is 0.
                control.SetCustomPropertyValue("StyleKey", "TextHyperlinkButtonStyle");
                control.SetCustomPropertyValue("FontSize", fontSize);
            }
        }

        /// <summary>
        /// 按钮点击事件
        /// </summary>
        /// <param name="e"></param>
        public override void ButtonClick(ButtonClickEventArgs e)
        {
            // The base handler runs before the permission check, so base behavior happens even for
            // users without permission.
            base.ButtonClick(e);

            if (!IsShowBoard)
            {
                ShowBoard();
                return;
            }

            // These are the defaults. A key matching none of the branches reaches ShowForm with an
            // empty form id and the open style "form", which matches none of ShowForm's branches,
            // so nothing opens.
            string show_form = string.Empty;
            string type = string.Empty;
            string open_type = "form";
            // Keys are compared ignoring case, and the first matching branch wins.
            if (StringUtils.EqualsIgnoreCase(e.Key, Cst_FOpenWFDesign))
            {
                show_form = "WF_ProcDefBill";
                open_type = "list";
            }
            else if (StringUtils.EqualsIgnoreCase(e.Key, Cst_FOpenWFConfig))
            {
                show_form = "wf_Template";
                open_type = "list";
            }
            else if (StringUtils.EqualsIgnoreCase(e.Key, Cst_FOpenWFManage))
            {
                // Opening the manager from this button leaves type empty, so ShowForm passes an
                // empty FType.
                show_form = "WF_ProcManager";
                open_type = "bill";
            }
            else if (StringUtils.EqualsIgnoreCase(e.Key, Cst_FWFRunning) || StringUtils.EqualsIgnoreCase(e.Key, Cst_FWFRunningNumber))
            {
                // Both the list control and its count label open the process manager. The status
                // word travels in type, which ShowForm passes on as the FType custom parameter.
                show_form = "WF_ProcManager";
                type = "Running";
                open_type = "bill";

            }
            else if (StringUtils.EqualsIgnoreCase(e.Key, Cst_FWFCompleted) || StringUtils.EqualsIgnoreCase(e.Key, Cst_FWFCompletedNumber))
            {
                show_form = "WF_ProcManager";
                type = "Completed";
                open_type = "bill";

            }
            else if (StringUtils.EqualsIgnoreCase(e.Key, Cst_FWFException) || StringUtils.EqualsIgnoreCase(e.Key, Cst_FWFExceptionNumber))
            {
                show_form = "WF_ProcManager";
                type = "Exception";
                open_type = "bill";
            }
            else if (StringUtils.EqualsIgnoreCase(e.Key, "FMoreUserAssignCount"))
            {
                // The four "More" keys are literals rather than constants. Each opens a report
                // form.
                show_form = "WF_UserAssignCountReport";
                open_type = "report";
            }
            else if (StringUtils.EqualsIgnoreCase(e.Key, "FMoreUserCostingTime"))
            {
                show_form = "WF_UserCostingTimeReport";
                open_type = "report";
            }
            else if (StringUtils.EqualsIgnoreCase(e.Key, "FMoreProcInst"))
            {
                show_form = "WF_Board_ProcInstCostingTimeReport";
                open_type = "report";
            }
            else if (StringUtils.EqualsIgnoreCase(e.Key, "FMoreActInst"))
            {
                show_form = "WF_Board_ActInstCostingTimeReport";
                open_type = "report";
            }

            ShowForm(show_form, type, open_type);
        }

        /// <summary>
        /// 打开单据界面
        /// </summary>
        /// <param name="key"></param>
        /// <param name="type"></param>
        /// <param name="openType">打开格式(report,bill,list)</param>
        protected void ShowForm(string key, string type, string openType)
        {
            // All three supported open styles show the target in a new main tab page. Report and
            // bill forms get the form id directly.
            if (StringUtils.EqualsIgnoreCase(openType, "report"))
            {
                var param = new SysReportShowParameter();
                param.FormId = key;
                param.OpenStyle.ShowType = ShowType.MainNewTabPage;
                this.View.ShowForm(param);
            }
            else if (StringUtils.EqualsIgnoreCase(openType, "bill"))
            {
                BillShowParameter info = new BillShowParameter();

                info.FormId = key;
                info.OpenStyle.ShowType = ShowType.MainNewTabPage;
                // FType is added for every bill, empty or not, so the opened form can always read
                // the key.
                info.CustomParams.Add("FType", type);
                View.ShowForm(info);
            }
            else if (StringUtils.EqualsIgnoreCase(openType, "list"))
            {
                ListShowParameter info = new ListShowParameter();

                info.FormId = key;
                info.OpenStyle.ShowType = ShowType.MainNewTabPage;
                // Only this one list form id gets a preset filter scheme id. Other lists open with
                // no scheme id set here.
                if (StringUtils.EqualsIgnoreCase(key, "WF_AssignmentBill_ProcManage"))
                {
                    info.FilterSchemeId = "65276032b61f9a";
                }
                View.ShowForm(info);
            }
        }
        #endregion

        #region
        /// <summary>
        /// 获取柱状图色系
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        private static string GetColor(int index)
        {
            // Starts from the default color, which also covers any index outside 1 to 6.
            string color = "#098BFF";
            switch (index)
            {
                case 1: color = "#098BFF"; break;
                case 2: color = "#098BFF"; break;
                case 3: color = "#098BFF"; break;
                case 4: color = "#098BFF"; break;
                case 5: color = "#098BFF"; break;
                case 6: color = "#098BFF"; break;
            }
            return color;
        }

        /// <summary>
        /// 绑定运行中的流程数、完成流程数、异常流程
        /// </summary>
        protected void BindProcInst()
        {
            // Item1 goes to the running label, Item2 to the completed label and Item3 to the
            // exception label. Each label is looked up without a null check, so all three controls
            // must exist.
            Tuple<int, int, int> ProcInstCount = GetProcInstCount();
            this.View.GetControl(Cst_FWFRunningNumber).Text = ProcInstCount.Item1.ToString();
            this.View.GetControl(Cst_FWFCompletedNumber).Text = ProcInstCount.Item2.ToString();
            this.View.GetControl(Cst_FWFExceptionNumber).Text = ProcInstCount.Item3.ToString();
        }

        /// <summary>
        /// 绑定图表
        /// </summary>
        protected void BindUserAssignCountChart()
        {
            string legendTooltip = string.Empty;
            // The chart control must exist under this key. The chart type "3" and an empty legend
            // tooltip are set before the legend is moved to the top by a client method call.
            ChartControl barControl = this.View.GetControl<ChartControl>("FUserAssignCountChart");
            barControl.SetChartType("3");
            barControl.SetLegendToolTip(legendTooltip);
            barControl.InvokeControlMethod("setLegendPosition", "top");
            // One series is built. Each query row becomes one bar whose height is the row's count
            // and whose label is the user name shortened by GetFormtString.
            var series = new Collection<KDChartSeries>();
            var serieBar = new KDChartSeries();
            series.Add(serieBar);
            serieBar.Points = new Collection<KDChartSeriesPoint>();
            DynamicObjectCollection userAssignCount = this.GetUserAssignCount();
            foreach (var item in userAssignCount)
            {
                var point = new KDChartSeriesPoint();
                point.XValue = 1;
                point.YValue = item["count"].ToDecimal();
                // For example, "Administrator" is shown as "Admi...", which keeps axis labels
                // short.
                point.XText = this.GetFormtString(item["fname"]);//用户
                serieBar.Points.Add(point);
            }

            barControl.SetSeriersPoints(series);
        }

        /// <summary>
        /// 绑定图表
        /// </summary>
        protected void BindUserCostingTimeChart()
        {
            string legendTooltip = string.Empty;
            // Same construction as BindUserAssignCountChart, but this chart is filled from
            // GetUserCostingTime and each bar's height comes from the "costing" column.
            ChartControl barControl = this.View.GetControl<ChartControl>("FUserCostingTimeChart");
            barControl.SetChartType("3");
            barControl.SetLegendToolTip(legendTooltip);
            barControl.InvokeControlMethod("setLegendPosition", "top");
            var series = new Collection<KDChartSeries>();
            var serieBar = new KDChartSeries();
            series.Add(serieBar);
            serieBar.Points = new Collection<KDChartSeriesPoint>();
            // The variable name is reused from the assign-count chart, but it holds the costing
            // rows.
            DynamicObjectCollection userAssignCount = this.GetUserCostingTime();
            foreach (var item in userAssignCount)
            {
                var point = new KDChartSeriesPoint();
                point.XValue = 2;
                point.YValue = item["costing"].ToDecimal();
                point.XText = this.GetFormtString(item["fname"]);//用户
                serieBar.Points.Add(point);
            }

            barControl.SetSeriersPoints(series);
        }

        /// <summary>
        /// 绑定流程总费用
        /// </summary>
        protected void BindProcInstCostingTimeEntity()
        {
            // Existing rows are deleted first, so each call fully rebuilds the grid. With zero
            // query rows the grid is left empty.
            DynamicObjectCollection userAssignCount = this.GetProcInstCostingTime();

            //清空流程总费用
            this.Model.DeleteEntryData("FProcInstCostingTimeEntity");//清空分录

            foreach (var item in userAssignCount)
            {
                // The row count is read before the new row is created, so it equals the new row's
                // index. After clearing, the first item gets index 0, the next 1, and so on.
                int newIndex = this.Model.GetEntryRowCount("FProcInstCostingTimeEntity");
                this.Model.CreateNewEntryRow("FProcInstCostingTimeEntity");
                this.Model.SetValue("FORG_NAME", item["FORG_NAME"], newIndex);
                this.Model.SetValue("FOBJECT_TYPE", item["FOBJECT_TYPE"], newIndex);
                this.Model.SetValue("FBILL_NO", item["FBILL_NO"], newIndex);
                this.Model.SetValue("FPROC_INST", item["FPROC_INST"], newIndex);
                // The grouped hours value from the query is converted to decimal before it is
                // stored in the hours field.
                this.Model.SetValue("FWORKING_HOURS", item["FWORKING_HOURS"].ToDecimal(), newIndex);//将流程总耗时作为流程总费用展示
            }

            // 刷新
            this.View.UpdateView("FProcInstCostingTimeEntity");
        }

        /// <summary>
        /// 绑定活动总费用
        /// </summary>
        protected void BindActInstCostingTimeEntity()
        {
            // Same rebuild pattern as BindProcInstCostingTimeEntity, writing to this grid's own
            // fields, which carry a 2 suffix, plus the activity name.
            DynamicObjectCollection userAssignCount = this.GetActCostingTime();

            //清空活动总费用
            this.Model.DeleteEntryData("FActInstCostingTimeEntity");//清空分录

            foreach (var item in userAssignCount)
            {
                int newIndex = this.Model.GetEntryRowCount("FActInstCostingTimeEntity");
                this.Model.CreateNewEntryRow("FActInstCostingTimeEntity");
                this.Model.SetValue("FORG_NAME2", item["FORG_NAME"], newIndex);
                this.Model.SetValue("FOBJECT_TYPE2", item["FOBJECT_TYPE"], newIndex);
                this.Model.SetValue("FPROC_INST2", item["FPROC_INST"], newIndex);
                // The hours here have already been divided by the receiver count in
                // GetActCostingTime when receivers were found.
                this.Model.SetValue("FWORKING_HOURS2", item["FWORKING_HOURS"].ToDecimal(), newIndex);//将活动总耗时作为活动总费用展示
                this.Model.SetValue("FACT_NAME", item["FACT_NAME"], newIndex);
            }

            // 刷新
            this.View.UpdateView("FActInstCostingTimeEntity");
        }

        /// <summary>
        /// 只取前4位
        /// </summary>
        /// <param name="obj">判断Null or ""</param>
        /// <returns></returns>
        protected string GetFormtString(object obj)
        {
            // Returns an empty string for null. Otherwise it keeps the first four characters and
            // appends "..." only when the text is longer than four, so a four-character value gets
            // no suffix.
            string str = string.Empty;
            if (obj != null && Convert.ToString(obj) != null)
            {
                str = StringUtils.SubStr(Convert.ToString(obj), 0, 4, "");
                if (Convert.ToString(obj).Length > 4)
                {
                    str = str + "...";
                }
            }
            return str;
        }


        public override void DataChanged(DataChangedEventArgs e)
        {
            // As in ButtonClick, the base runs before the permission check.
            base.DataChanged(e);

            if (!IsShowBoard)
            {
                ShowBoard();
                return;
            }

            // All four date fields write the same _day. The last change to any of them therefore
            // also sets the window for the other widgets' next queries.
            if (StringUtils.EqualsIgnoreCase(e.Field.Key, "FDateUserAssignCount"))
            {
                // Convert.ToInt32 turns a null value into 0, which makes the window start today. A
                // non-numeric value throws.
                this._day = Convert.ToInt32(e.NewValue);
                this.BindUserAssignCountChart();
            }
            else if (StringUtils.EqualsIgnoreCase(e.Field.Key, "FDateUserCostingTime"))
            {
                this._day = Convert.ToInt32(e.NewValue);
                this.BindUserCostingTimeChart();
            }

            else if (StringUtils.EqualsIgnoreCase(e.Field.Key, "FDateProcInst"))
            {
                this._day = Convert.ToInt32(e.NewValue);
                this.BindProcInstCostingTimeEntity();
            }
            else if (StringUtils.EqualsIgnoreCase(e.Field.Key, "FDateActInst"))
            {
                this._day = Convert.ToInt32(e.NewValue);
                this.BindActInstCostingTimeEntity();
            }
        }
        #endregion


        #region 取值函数
        /// <summary>
        /// 获取运行中、已完成、异常流程数量
        /// </summary>
        /// <returns></returns>
        protected Tuple<int, int, int> GetProcInstCount()
        {
            // Running counts every status other than 1, 4 and 3. Because SQL comparisons with NULL
            // are not true, rows with a NULL status are excluded as well.
            var sql = "select count(0) from t_wf_procinst where fstatus <> '1' and fstatus <> '4' and fstatus <> '3'";
            var runningCount = DBServiceHelper.ExecuteScalar<int>(this.Context, sql, 0);

            // Statuses 1 and 4 together are counted as completed.
            var completedSql = "select count(0) from t_wf_procinst where fstatus = '1' or fstatus = '4'";
            var completedCount = DBServiceHelper.ExecuteScalar<int>(this.Context, completedSql, 0);

            DateTime systemNow = TimeServiceHelper.GetSystemDateTime(this.Context);
            // The cutoff is the service's system time minus _minuteCount (30) minutes, so 10:00
            // gives 09:30. It is formatted with the current culture's ToString and embedded in an
            // ODBC {TS '...'} literal.
            string TS = systemNow.AddMinutes(-this._minuteCount).ToString();
            // Counts three cases joined by OR: status 3; status 0 created before the cutoff; and
            // status 2 with at least one assignment whose status is not 0 and none at 0. The group
            // for the third case is left open here.
            string stuckSql = $@"select count(0)  from t_wf_procinst a where  
	 a.fstatus ='3' or  (a.fstatus ='0' and a.fcreatetime < {"{TS '" + TS + "' }"}) or
	(exists (select fassignid from t_wf_assign b where a.fprocinstid=b.fprocinstid and a.fstatus = '2' and b.fstatus <> '0') 
	 and
	 not exists (select fassignid from t_wf_assign b where a.fprocinstid=b.fprocinstid and a.fstatus = '2' and b.fstatus = '0') ";

            // The parameter FUseImageSystem is read from ASC_SysParameter with organization 0. Its
            // string form is compared with "True" ignoring case, and a null result adds nothing.
            var status = SystemParameterServiceHelper.GetParamter(View.Context, 0, 0, "ASC_SysParameter", "FUseImageSystem");
            if (status != null)
            {
                if (StringUtils.EqualsIgnoreCase(status.ToString(), "True"))
                {
                    // When that parameter is on, status-2 instances that have a t_asc_procinst row
                    // in state 1 or 3 are not counted.
                    stuckSql += @"and
	 not exists (select fascprocinstid from t_asc_procinst b where a.fprocinstid=b.fprocinstid and a.fstatus = '2' and (b.fstate = 1 or b.fstate = 3)) ";
                }
            }

            // Instances with any activity instance recorded in T_WF_MAPSTATEMQSTORE are excluded.
            stuckSql += @"and
	 not exists (select b.fprocinstid from t_wf_actinst b inner join T_WF_MAPSTATEMQSTORE c on b.factinstid = c.factinstid where a.fprocinstid = b.fprocinstid) ";

            // This closes the group opened before the first exists, so the appended conditions
            // narrow only the status-2 case, not statuses 3 and 0.
            stuckSql += " ) ";
            // The 0 passed to ExecuteScalar is the default value, as in the two counts above.
            var stuckCount = DBServiceHelper.ExecuteScalar<int>(this.Context, stuckSql, 0);

            return new Tuple<int, int, int>(runningCount, completedCount, stuckCount);
        }

        /// <summary>
        /// 获取搜索的过滤信息
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        protected string GetSearchFilter(string date)
        {
            string searchFilter = string.Empty;
            //加入datetime转换时时分秒的问题 FStamp
            string endDate = string.Empty;
            // The end bound uses the service's system date at 23:59:59, while the start bound
            // below uses the local machine's DateTime.Today.
            DateTime systemNow = TimeServiceHelper.GetSystemDateTime(this.Context);
            endDate = systemNow.ToShortDateString() + " 23:59:59";


            string startDate = string.Empty;
            // With _day at 7, the range starts at midnight seven days before today and ends on the
            // system date, spanning eight calendar days. ToShortDateString makes both bounds
            // depend on the current culture's date format.
            startDate = DateTime.Today.AddDays(0 - this._day).ToShortDateString();

            // The column name is inserted as given. The fragment begins with " and ", so it must
            // follow an existing condition. The upper bound is strictly less than 23:59:59.
            searchFilter = " and " + date + " >= " + "{TS '" + startDate + "' } and " + date + " < " + "{TS '" + endDate + "' } ";
            return searchFilter;
        }

        /// <summary>
        /// 用户待办工作数量排行
        /// </summary>
        /// <returns></returns>
        protected DynamicObjectCollection GetUserAssignCount()
        {
            //加入datetime转换时时分秒的问题 FStamp
            var sql = $@"select top {_count} b.fname, count(a.fassignid) count from v_wf_assign a
                            inner join t_sec_user b on a.freceiverid = b.fuserid ";
            // This query has no WHERE, so the filter's leading "and" extends the ON clause of the
            // user join. Assignments outside the window are dropped by the inner join.
            sql += this.GetSearchFilter("a.FCreateTime");

            // Rows are grouped by user name, not user id, so users sharing a name are counted
            // together. Only the top _count names by assignment count are returned.
            sql += @" group by b.fname order by count(a.fassignid) desc";
            var data = DBServiceHelper.ExecuteDynamicObject(this.Context, sql);

            return data;
        }

        /// <summary>
        /// 用户待办工作累计任务耗时
        /// </summary>
        /// <returns></returns>
        protected DynamicObjectCollection GetUserCostingTime()
        {
            //加入datetime转换时时分秒的问题 FStamp
            var sql = $@"select top {_count} c.fname, ROUND(max(b.FConsuming)/60.0,2) costing from v_wf_PMAssign a 
                            inner join v_wf_PMReceiverItem b on a.fassignid = b.fassignid and a.FSTATUS  = '0' and b.fstatus = '0'
                            inner join t_sec_user c on b.freceiverid = c.fuserid ";
            // As in GetUserAssignCount, the date filter extends the last join's ON clause. The
            // joins above keep only assignment and receiver rows whose status is '0'.
            sql += this.GetSearchFilter("a.FCreateTime");

            // Costing is each user's largest FConsuming divided by 60.0 and rounded to two places,
            // so 150 becomes 2.50. Ordering uses the unrounded maximum.
            sql += @" group by c.fname order by max(b.FConsuming) desc";
            var data = DBServiceHelper.ExecuteDynamicObject(this.Context, sql);

            return data;
        }

        /// <summary>
        /// 流程总费用
        /// </summary>
        /// <returns></returns>
        protected DynamicObjectCollection GetProcInstCostingTime()
        {
            // The inner query yields one row per completed activity and its joined approval rows.
            // FBILL_NO is the part of FNUMBER before the first underscore, so "ABC_12" gives
            // "ABC". Hours come from the approval's FCOSTHOURS when positive; otherwise 0.0001 if
            // a calendar id is set; otherwise the minutes between creation and completion divided
            // by 60, with a floor of 0.0001. For example, 90 minutes gives 1.5 and 0 minutes gives
            // 0.0001.
            var sql = @"SELECT T.FTMPID,ORGL.FORGID,A.FACTIVITYID,P.FPROCDEFID,ORGL.FNAME AS FORG_NAME,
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

            //加入datetime转换时时分秒的问题 FStamp
            sql += this.GetSearchFilter("P.FCreateTime");

            // Keeps processes in status 1 or 4 and sums activity hours per process instance. It
            // shows the process-level FPROCWORKING_HOURS when positive, otherwise that sum;
            // activities of 1.5 and 0.0001 with process hours 0 give 1.5001. The date window
            // applies to process creation time, and the top _count rows by hours are returned.
            var sql1 = $@"SELECT top {_count} FORGID,FORG_NAME,FOBJECT_TYPE,FBILL_NO,FTEMPLATE_NAME,FPRO_NAME,FPROC_INST,
                            CASE WHEN FPROCWORKING_HOURS > 0 THEN ROUND(FPROCWORKING_HOURS,10) ELSE ROUND(FWORKING_HOURS,10) END AS FWORKING_HOURS 
                            FROM (SELECT FORGID,FORG_NAME,FOBJECT_TYPE,FBILL_NO,FTEMPLATE_NAME,FPRO_NAME,FPROC_INST, 
                            SUM(FWORKING_HOURS) AS FWORKING_HOURS, FPROCWORKING_HOURS 
                            FROM ({sql}) AS T WHERE FPRO_STATUS = 1 OR FPRO_STATUS = 4 
                            GROUP BY FORGID,FORG_NAME,FOBJECT_TYPE,FBILL_NO,FTEMPLATE_NAME,FPRO_NAME,FPROC_INST,FPROCWORKING_HOURS) R 
                            order by FWORKING_HOURS desc";
            // @FLOCALEID is the user's locale LCID and is used by every _L join, so names come
            // back in the user's language.
            var param = new[] {
                new SqlParam("@FLOCALEID", KDDbType.Int32, this.Context.UserLocale.LCID)
            };
            var data = DBServiceHelper.ExecuteDynamicObject(this.Context, sql1, null, null, CommandType.Text, param);
            return data;
        }

        /// <summary>
        /// 活动总费用
        /// </summary>
        /// <returns></returns>
        protected DynamicObjectCollection GetActCostingTime()
        {
            // Same per-activity inner query and hour rule as in GetProcInstCostingTime.
            var sql = @"SELECT T.FTMPID,ORGL.FORGID,A.FACTIVITYID,P.FPROCDEFID,ORGL.FNAME AS FORG_NAME,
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

            //加入datetime转换时时分秒的问题 FStamp
            sql += this.GetSearchFilter("P.FCreateTime");


            // Groups per activity within each process, summing hours and keeping the latest
            // completion, earliest creation and largest receiver name. Only the top _count
            // activities by summed hours are returned.
            var sql1 = $@"SELECT  top {_count} FTMPID,FORGID,FPROCDEFID,FACTIVITYID,FORG_NAME,FOBJECT_TYPE,FBILL_NO,FTEMPLATE_NAME,FPRO_NAME,FPROC_INST,FACT_NAME,FPROCWORKING_HOURS,
                            MAX(FRECEIVER_NAME) AS FRECEIVER_NAME,
                            SUM(FWORKING_HOURS) AS FWORKING_HOURS,
                            MAX(FCOMPLETED_TIME) AS FCOMPLETED_TIME,
                            MIN(FCREATE_TIME) AS FCREATE_TIME 
                            FROM ({sql}) AS T WHERE FPRO_STATUS = 1 OR FPRO_STATUS = 4 
                            GROUP BY FTMPID,FORGID,FPROCDEFID,FACTIVITYID,FORG_NAME,FOBJECT_TYPE,FBILL_NO,FTEMPLATE_NAME,FPRO_NAME,FPROC_INST,FACT_NAME,FPROCWORKING_HOURS
                            ORDER BY FWORKING_HOURS desc";
            var param = new[] {
                new SqlParam("@FLOCALEID", KDDbType.Int32, this.Context.UserLocale.LCID)
            };
            var data = DBServiceHelper.ExecuteDynamicObject(this.Context, sql1, null, null, CommandType.Text, param);

            #region 接收人

            // Runs the same inner query again without grouping, ordered by process and activity,
            // so that every receiver of an activity can be collected.
            var sql2 = string.Format(@"SELECT FPROC_INST,FACTIVITYID,FRECEIVER_NAME,FCOMPLETED_TIME FROM ({0}) AS T WHERE FPRO_STATUS = 1 OR FPRO_STATUS = 4 ORDER BY FPROC_INST,FACTIVITYID ", sql);
            var data2 = DBServiceHelper.ExecuteDynamicObject(this.Context, sql2, null, null, CommandType.Text, param);

            Dictionary<string, List<string>> dictReceiver = new Dictionary<string, List<string>>();//KEY FPROC_INST,FACTIVITYID, VALUE: FRECEIVER_NAME 
                                                                                                    //补充查询接收人
            if (!ListUtils.IsEmpty(data2))
            {
                // Rows are nested by process number, then by activity id, then by completion time
                // in descending order.
                foreach (var item in data2.GroupBy(t => t["FPROC_INST"]).OrderBy(r => r.Key))
                {
                    foreach (var activityGroup in item.GroupBy(t => t["FACTIVITYID"]).OrderBy(r => r.Key))
                    {
                        // Only the group with the latest completion time is used. For example, if
                        // two users approved at the latest time and a third approved earlier, only
                        // the two latest names are kept.
                        var items = activityGroup.GroupBy(t => t["FCOMPLETED_TIME"]).OrderByDescending(r => r.Key).ToList();
                        if (!ListUtils.IsEmpty(items))
                        {
                            string fprocinst = items[0].Select(r => r["FPROC_INST"].Object2String()).FirstOrDefault();
                            string factivityid = items[0].Select(r => r["FACTIVITYID"].Object2String()).FirstOrDefault();
                            if (!fprocinst.IsNullOrEmptyOrWhiteSpace() && !factivityid.IsNullOrEmptyOrWhiteSpace())
                            {
                                //多个人，同一接收人不同时间（有可能数据表出现重复脏数据）
                                string[] streceiver = items[0].Where(r => !r["FRECEIVER_NAME"].Object2String().IsNullOrEmptyOrWhiteSpace()).Select(r => r["FRECEIVER_NAME"].Object2String()).Distinct().ToArray();
                                if (!ListUtils.IsEmpty(streceiver))
                                {
                                    var receivers = new List<string>(streceiver);
                                    if (!receivers.IsNullOrEmptyOrWhiteSpace())
                                    {
                                        // The key joins the process number and activity id with
                                        // "_". The lookup below rebuilds the same key from the
                                        // grouped rows.
                                        dictReceiver[fprocinst + "_" + factivityid] = receivers;
                                    }
                                }
                            }

                        }
                    }
                }
            }

            string key = string.Empty;
            // For each grouped row with collected receivers, the name becomes the comma-joined
            // list and the summed hours are divided by the number of names. For example, 3.0 hours
            // with two receivers becomes 1.5, and a null or blank hours value counts as 0.
            foreach (var item in data)
            {
                key = Convert.ToString(item["FPROC_INST"]) + "_" + Convert.ToString(item["FACTIVITYID"]);
                // Rows without a key keep MAX(FRECEIVER_NAME) and their undivided hours.
                if (dictReceiver.ContainsKey(key))
                {
                    item["FRECEIVER_NAME"] = dictReceiver.ContainsKey(key) ? string.Join(",", dictReceiver[key]) : string.Empty;
                    var receiveCounts = dictReceiver.ContainsKey(key) ? dictReceiver[key].Count : 1;
                    item["FWORKING_HOURS"] = Convert.ToDecimal(item["FWORKING_HOURS"].IsNullOrEmptyOrWhiteSpace() ? 0 : item["FWORKING_HOURS"]) / receiveCounts;
                }
            }
            #endregion

            // Returns the first query's rows, changed in place by the receiver step.
            return data;
        }
        #endregion
    }
}
