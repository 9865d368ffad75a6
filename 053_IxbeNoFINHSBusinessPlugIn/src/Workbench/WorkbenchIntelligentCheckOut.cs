/*
 * Runs an inventory intelligent-checkout workbench: the user picks a year-period from a ten-button
 * strip, the page shows chart, grid, overview and suggestion panels for that period, and the user
 * can start automated checkout per accounting dimension. PreOpenForm refuses Silverlight clients.
 * AfterBindData resolves the workbench scheme from the SCHEMENUMBER open parameter into
 * workbenchSchemeId and workbenchSchemeName, and the execute, log, schedule and step-chart actions
 * stop while that id is 0. AfterCreateModelData builds allYearPeriodDic, binds a page of buttons
 * into btYearPeriodDic and then selects one, so BindYearPeriodButton must always run before
 * BindSelectedYearPeriod, which looks the key up there. Every later action reads the year and
 * period through selectedBtYPKey.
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
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.DataEntity;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.VerificationHelper;
using Kingdee.BOS.VerificationHelper.Verifiers;
using IxbeNo.FIN.Business.PlugIn;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.Core.Object;
using IxbeNo.FIN.Core.Parameters;
using IxbeNo.FIN.HS.Common.Core;
using IxbeNo.FIN.HS.ServiceHelper;
using IxbeNo.FIN.ServiceHelper;

namespace IxbeNo.FIN.HS.Business.PlugIn.Workbench
{
    /// <summary>
    /// 存货智能结账
    /// </summary>
    [Description("存货智能结账"), HotUpdate]
    public class WorkbenchIntelligentCheckOut : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// Prefix of the ten year-period button keys; buttons are FBUTTONYP1 to FBUTTONYP10, and
        /// ButtonClick routes any key with this prefix to BindSelectedYearPeriod.
        /// </summary>
        private const string btYearPeriodKey = "FBUTTONYP";           //会计期间按钮控件Key

        /// <summary>
        /// Prefix of the panels wrapping each period button; BindYearPeriodButton hides a panel
        /// when its button has no period to show.
        /// </summary>
        private const string pnYearPeriodKey = "FPANELYP";           //会计期间按钮背景控件Key

        /// <summary>
        /// Page size of the period strip; allYearPeriodDic is padded to a multiple of this and
        /// paging moves by this many indexes.
        /// </summary>
        private const int showPeriodCount = 10;                      //显示最近的会计期间个数

        /// <summary>
        /// Key of the currently highlighted period button; empty until the first selection, then
        /// used as the key into btYearPeriodDic by every refresh and action.
        /// </summary>
        private string selectedBtYPKey = string.Empty;               //用户选择会会计年期按钮控件标识

        /// <summary>
        /// 1-based button position to select after a page is rebound; starts at 10, meaning the
        /// rightmost button, and BindSelectedYearPeriod recomputes it from the selected index.
        /// </summary>
        private int selectedIndex = 10;                              //选中的年期索引下标

        /// <summary>
        /// Stays 0 when the scheme cannot be resolved; AutoExec, ShowAutoMateLog, SetScheduled and
        /// ShowSetpProcess test for 0 before doing anything.
        /// </summary>
        private long workbenchSchemeId;                              //工作台方案Id

        /// <summary>
        /// Passed into each execution as the WorkbenchSchemeName option.
        /// </summary>
        private string workbenchSchemeName;                          //工作台方案名称

        /// <summary>
        /// Visible page only: button key to (year, period, index into allYearPeriodDic), rebuilt
        /// from scratch on every page change.
        /// </summary>
        private Dictionary<string, Tuple<int,int,int>> btYearPeriodDic;      //会计期间按钮与会计年期的映射关系

        /// <summary>
        /// All periods, keyed by index with the same index stored as Item3; index 0 is the leftmost
        /// end of the ordering and higher indexes follow allPeriods order.
        /// </summary>
        private Dictionary<int, Tuple<int, int,int>> allYearPeriodDic;       //会计期间所有(一年的)会计年期

        /// <summary>
        /// Grid row whose step chart was last opened; clicking the same row while its chart is open
        /// closes it instead of reopening.
        /// </summary>
        private int showStepProcessRow = -1;                          //显示流程图的行索引

        /// <summary>
        /// PageId of the open floating step chart, or empty; cleared by that form's close callback
        /// so the next click does not try to close it.
        /// </summary>
        private string showStepProcessPageId = string.Empty;          //显示分步流程图的页面ID

        /// <summary>
        /// 菜单绑定参数校验
        /// </summary>
        /// <param name="e"></param>
        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);

            // The scheme number comes from the menu publish parameters; without it nothing can be
            // loaded and the id stays 0.
            string schemeNumber = View.OpenParameter.GetCustomParameter<string>("SCHEMENUMBER");

            if (string.IsNullOrWhiteSpace(schemeNumber))
            {
                string msg = ResManager.LoadKDString("工作台方案未设置或者菜单发布参数未设置，请先设置对应方案和参数！", "0034861000023080", 
                    SubSystemType.HS);
                View.ShowErrMessage(msg);
                return;
            }

            var queryParam = new QueryBuilderParemeter();

            queryParam.FormId = "HS_WorkbenchScheme";

            // Single quotes are doubled before the number is placed inside the quoted SQL literal
            // of the filter.
            queryParam.FilterClauseWihtKey = String.Format(" FNUMBER = '{0}' ", schemeNumber.Replace("'", "''"));

            queryParam.IsShowApproved = true;

            queryParam.IsShowUsed = true;

            var fm = MetaDataServiceHelper.Load(this.Context, "HS_WorkbenchScheme") as FormMetadata;

            // Loaded through the cache, including approved and in-use records only as set on the
            // query parameter.
            var schemeDatas = BusinessDataServiceHelper.LoadFromCache(this.Context, fm.BusinessInfo.GetDynamicObjectType(), queryParam);

            // No matching scheme leaves workbenchSchemeId at 0, so later actions show the same
            // error instead of running.
            if (schemeDatas.IsEmpty())
            {
                string msg = ResManager.LoadKDString("工作台方案未设置或者菜单发布参数未设置，请先设置对应方案和参数！", "0034861000023080",
                    SubSystemType.HS);

                View.ShowErrMessage(msg);
                return;
            }

            // Only the first matching scheme is used.
            workbenchSchemeId = Convert.ToInt64(schemeDatas[0]["ID"]);
            workbenchSchemeName = Convert.ToString(schemeDatas[0]["NAME"]);
        }

        /// <summary>
        /// 界面查看样式与数据初始样式
        /// </summary>
        /// <param name="e"></param>
        public override void AfterCreateModelData(EventArgs e)
        {
            base.AfterCreateModelData(e);

            // Builds allYearPeriodDic and the first page of buttons; this must precede the
            // selection below, which reads btYearPeriodDic.
            InitDataControl();

            // selectedIndex was set by InitDataControl (remainder of period count, or 10), so this
            // highlights the button holding the first period returned by the service.
            BindSelectedYearPeriod(btYearPeriodKey + selectedIndex.ToString());
        }

        /// <summary>
        /// 禁止在silverlight下使用
        /// </summary>
        /// <param name="e"></param>
        public override void PreOpenForm(PreOpenFormEventArgs e)
        {
            // License check runs first, before the base handling and the client-type check.
            LicenseVerifier.CheckViewOnlyOperation(e.Context, e.OpenParameter.Caption);

            base.PreOpenForm(e);
            // Cancelling here prevents the form from opening and shows CancelMessage instead.
            if (e.Context.ClientType == ClientType.Silverlight)
            {
                string msg = ResManager.LoadKDString("存货智能结账暂未支持Silverlight端，如需更好体验请您通过客户端或者Html5端登录使用。",
                    "0034861000026642", SubSystemType.HS);
                e.CancelMessage = msg;
                e.Cancel = true;
            }
        }

        /// <summary>
        /// 按钮事件
        /// </summary>
        /// <param name="e"></param>
        public override void ButtonClick(ButtonClickEventArgs e)
        {
            base.ButtonClick(e);

            // Prefix test catches all ten period buttons in one branch, and returning skips the
            // other key checks.
            if (e.Key.StartsWith(btYearPeriodKey))
            {
                BindSelectedYearPeriod(e.Key);
                return;
            }
            if (e.Key == "FBUTTONNEXT")
            {
                //点击下一批年期（10个）
                var lastYP = btYearPeriodDic.Last();
                // Last entry is the one added for button ten, whose Item3 is the page's start
                // index, the lowest index shown.
                int curMaxIndex = lastYP.Value.Item3;
                // Start index 0 means the page already shows indexes 0 to 9, so there is nothing
                // further in that direction.
                if (curMaxIndex > 0)
                {
                    // Moves the page ten indexes down, clamped to 0; for example a page starting
                    // at 20 becomes 10 to 19. Since the total count is always a multiple of ten,
                    // pages stay aligned.
                    int startIndex = curMaxIndex - showPeriodCount;
                    if (startIndex < 0)
                    {
                        startIndex = 0;
                    }
                    BindYearPeriodButton(startIndex, showPeriodCount);
                    BindSelectedYearPeriod(btYearPeriodKey + selectedIndex.ToString());
                }
                else
                {
                    View.ShowMessage(ResManager.LoadKDString("已到当期存货核算系统最新期间！", "0034861000022403",
                        SubSystemType.HS));
                }
            }
            else if (e.Key == "FBUTTONPRE")
            {
                //点击上一批年期（10个）
                int curMinIndex = btYearPeriodDic.First().Value.Item3;
                // First entry belongs to button one, holding the highest index on the page (start
                // plus 9); a further page exists only if the dictionary has an index beyond it.
                if (allYearPeriodDic.Count > curMinIndex + 1)
                {
                    // The next page starts right after the current highest index, for example 10
                    // after a page covering 0 to 9.
                    BindYearPeriodButton(curMinIndex + 1, showPeriodCount);
                    // Reselects the same button position on the new page, so the selected period
                    // changes with the page.
                    BindSelectedYearPeriod(btYearPeriodKey + selectedIndex.ToString());
                }
                else
                {
                    View.ShowMessage(ResManager.LoadKDString("已到启用存货核算系统第一期！", "0034861000022404",
                        SubSystemType.HS));
                }
            }
            else if (e.Key == "FBUTTONORGEXEC")
            {
                //点击执行智能结账
                AutoExec();
            }
            else if (e.Key == "FORGREFRESH")
            {
                //刷新核算情况
                BindEntryData(btYearPeriodDic[selectedBtYPKey].Item1, btYearPeriodDic[selectedBtYPKey].Item2);
            }
            else if (e.Key == "FCHARTREFRESH")
            {
                //刷新结账状态
                BindChartData(btYearPeriodDic[selectedBtYPKey].Item1, btYearPeriodDic[selectedBtYPKey].Item2);
            }
            else if (e.Key == "FAUTOMATEREFRESH")
            {
                //刷新自动结账概览，建议
                BindAutoMateOverview(btYearPeriodDic[selectedBtYPKey].Item1, btYearPeriodDic[selectedBtYPKey].Item2);
            }
            else if (e.Key == "FSUGGESTREFRESH")
            {
                // Each refresh button reruns only its own binder for the selected period; the
                // other three panels keep their data.
                BindAutoMateSuggest(btYearPeriodDic[selectedBtYPKey].Item1, btYearPeriodDic[selectedBtYPKey].Item2);
            }
        }

        /// <summary>
        /// 分录按钮列点击
        /// </summary>
        /// <param name="e"></param>
        public override void EntryButtonCellClick(EntryButtonCellClickEventArgs e)
        {
            base.EntryButtonCellClick(e);
            // Only data rows of the organisation grid react; Row below 0 is excluded.
            if (e.EntryKey.ToUpperInvariant() == "FENTITYORG"
                    && e.FieldKey.ToUpperInvariant() == "FSUGGESTLINK" && e.Row >= 0)
            {
                //查看"智能结账建议"
                ShowAutoMateLog(e.Row);
            }
            else if (e.EntryKey.ToUpperInvariant() == "FENTITYORG"
                    && e.FieldKey.ToUpperInvariant() == "FPLANEXECSET" && e.Row >= 0)
            {
                //设计"设置定时计划"
                SetScheduled(e.Row);
            }
            else if (e.EntryKey.ToUpperInvariant() == "FENTITYORG"
                    && e.FieldKey.ToUpperInvariant() == "FCURRBUSINESSNAME" && e.Row >= 0)
            {
                //显示分步流程图
                ShowSetpProcess(e.Row);
            }

        }

        /// <summary>
        /// 点击执行智能结账按钮处理事件
        /// </summary>
        private void AutoExec()
        {
            // Execution needs the scheme id because it is passed to the service with every
            // dimension.
            if (workbenchSchemeId == 0)
            {
                string msg = ResManager.LoadKDString("工作台方案未设置或者菜单发布参数未设置，请先设置对应方案和参数！", "0034861000023080",
                    SubSystemType.HS);

                View.ShowErrMessage(msg);
                return;
            }

            //获取分录
            var entityOrg = View.BusinessInfo.GetEntity("FEntityOrg");
            var entryData = View.Model.GetEntityDataObject(entityOrg);

            // Collects the rows whose Checked flag is set; this checkbox is the FCheckEd editor,
            // which BindEntryData enables only for rows in the selected period.
            var checkedRows = entryData.Where(i => Convert.ToBoolean(i["Checked"])).ToList();
            if (checkedRows.IsEmpty())
            {
                //没有指定要执行结账的记录
                View.ShowWarnningMessage(ResManager.LoadKDString("没有选择任何数据，请先选择数据！", "003043000017583",
                    SubSystemType.HS));
                return;
            }

            // Any checked row whose dimension is not at the selected period blocks the whole run,
            // and the warning lists the SEQ values of those rows.
            var checkOuts = checkedRows.Where(i => !Convert.ToBoolean(i["ISCURRYEARPERIOD"])).ToList();
            if (!checkOuts.IsEmpty())
            {
                string instruction = String.Join(",", checkOuts.Select(i => i["SEQ"]));
                View.ShowWarnningMessage(String.Format(ResManager.LoadKDString("所选序号【{0}】的核算组织非当前会计期间，不能执行！",
                    "0034861000022405", SubSystemType.HS), instruction));
                return;
            }

            // The confirmation counts the checked rows; nothing runs until the user answers Yes in
            // the callback.
            string confirmMsg = String.Format(ResManager.LoadKDString("本次共选择{0}个核算组织，请确认是否执行智能结账？", "0034861000022406",
                        SubSystemType.HS), checkedRows.Count);

            View.ShowMessage(confirmMsg, MessageBoxOptions.YesNo,
                (result) =>
                {
                    //确认
                    if (result == MessageBoxResult.Yes)
                    {
                        OperateResultCollection operateResults = new OperateResultCollection();

                        foreach (var bill in checkedRows)
                        {
                            NumberNameId acctOrg = new NumberNameId(bill["ACCTGORGID"] as DynamicObject);
                            var opResult = new OperateResult();
                            opResult.PKValue = Convert.ToInt64(bill["DIMENSIONID"]);
                            opResult.Name = ResManager.LoadKDString("执行智能结账",
                                "0034861000022407", SubSystemType.HS);

                            // Permission is checked per accounting organisation against this form
                            // and a fixed permission item id, so a run can partly succeed.
                            bool hasPermission = BaseFunction.IsAuthorizePermission(this.Context,
             View.OpenParameter.SubSystemId, View.OpenParameter.FormId,
                     "5a9e551784fba6", acctOrg.Id);

                            if (!hasPermission)
                            {
                                opResult.Message = String.Format(ResManager.LoadKDString("当前用户没有核算组织[{0}]“{1}”的执行权限！", "0034861000022408",
                                                                                        SubSystemType.HS), acctOrg.Name, View.BusinessInfo.GetForm().Name);
                                // The result is added before SuccessStatus is set, but the
                                // collection holds the same object, so the later assignment still
                                // applies to the added entry.
                                operateResults.Add(opResult);
                                opResult.SuccessStatus = false;
                                continue;
                            }

                            // Each row gets its own parameter object built from the row's system,
                            // organisation and policy references, the selected period and the
                            // row's dimension id.
                            OutStockAcctgParameters calParams = new OutStockAcctgParameters();
                            calParams.CalServiceType = CalServiceType.Common;
                            calParams.AcctgSys = new NumberNameId(bill["ACCTGSYSTEMID"] as DynamicObject);
                            calParams.AcctgOrg = acctOrg;
                            calParams.AcctPolicy = new NumberNameId(bill["ACCTPOLICYID"] as DynamicObject);
                            calParams.UserId = Context.UserId;
                            // The period comes from the selected button, not from the row; the SEQ
                            // check above ensures these are the same for every checked row.
                            calParams.YearPeriodInfo = new YearPeriod
                            {
                                Year = btYearPeriodDic[selectedBtYPKey].Item1,
                                Period = btYearPeriodDic[selectedBtYPKey].Item2
                            };
                            calParams.DimensionId = Convert.ToInt64(bill["DIMENSIONID"]);
                            // Named option carried to the service so the run can refer to the
                            // scheme by name.
                            calParams.HsOption.SetVariableValue("WorkbenchSchemeName", workbenchSchemeName);
                            
                            //先用默认参数执行
                            var executeResult = IntelligentCheckOutServiceHelper.AutoExcute(
                                Context, workbenchSchemeId, calParams);

                            // The service returns a pair of success flag and message, copied
                            // straight into the result.
                            opResult.Message = executeResult.Item2;
                            opResult.SuccessStatus = executeResult.Item1;

                            operateResults.Add(opResult);

                        }

                        //显示执行结果
                        if (operateResults.Count == 1)
                        {
                            // A single organisation gets a plain message box instead of the batch
                            // result form.
                            View.ShowMessage(operateResults[0].Message);
                        }
                        else
                        {
                            View.ShowOperateResult(operateResults, "BOS_BatchTips");
                        }

                        // Grid status colours are updated only after all rows have run, and only
                        // for the successful ones.
                        UpdateAutoMateStatus(operateResults);
                    }

                }, string.Empty, MessageBoxType.Notice);

        }

        #region 初始化界面控件

        /// <summary>
        /// 初始化界面控件服务
        /// </summary>
        private void InitDataControl()
        {
            //位置栏面板
            View.GetControl<Panel>("FPanelLocation").SetBackGroundColor("#E8ECF6");

            // Fixed background colours and style keys applied once when the model is created; the
            // refresh and period binders later change only text, data and selection styling.
            View.GetControl<Panel>("FPanelMain").SetBackGroundColor("#E8ECF6");

            //会计年期面板
            View.GetControl<Panel>("FPanelYearPeriod").InvokeControlMethod("setStylekey", "kd-infoflow-item");
            View.GetControl<Panel>("FPanelYearPeriod").SetBackGroundColor("#FFFFFF");

            //结账概览
            View.GetControl<Panel>("FPanelChart").InvokeControlMethod("setStylekey", "kd-infoflow-item");
            View.GetControl<Panel>("FPanelChart").SetBackGroundColor("#FFFFFF");

            //自动结账概览
            View.GetControl<Panel>("FPanelAutoMate").InvokeControlMethod("setStylekey", "kd-infoflow-item");
            View.GetControl<Panel>("FPanelAutoMate").SetBackGroundColor("#FFFFFF");

            //自动结账建议
            View.GetControl<Panel>("FPanelSuggest").InvokeControlMethod("setStylekey", "kd-infoflow-item");
            View.GetControl<Panel>("FPanelSuggest").SetBackGroundColor("#FFFFFF");

            //核算情况
            View.GetControl<Panel>("FPanelOrg").InvokeControlMethod("setStylekey", "kd-infoflow-item");
            View.GetControl<Panel>("FPanelOrg").SetBackGroundColor("#FFFFFF");

            //概览标签栏
            View.GetControl<Panel>("FPanelCl1").SetBackGroundColor("#2556FF");
            View.GetControl<Panel>("FPanelCl2").SetBackGroundColor("#2556FF");
            View.GetControl<Panel>("FPanelCl3").SetBackGroundColor("#2556FF");
            View.GetControl<Panel>("FPanelCl4").SetBackGroundColor("#2556FF");
            View.GetControl<Panel>("FPanelCl5").SetBackGroundColor("#2556FF");


            //刷新按钮样式
            View.GetControl<Button>("FOrgRefresh").InvokeControlMethod("setStylekey", "kd-h5cardconsole-refreshbtn");
            View.GetControl<Button>("FChartRefresh").InvokeControlMethod("setStylekey", "kd-h5cardconsole-refreshbtn");
            View.GetControl<Button>("FAutoMateRefresh").InvokeControlMethod("setStylekey", "kd-h5cardconsole-refreshbtn");
            View.GetControl<Button>("FSuggestRefresh").InvokeControlMethod("setStylekey", "kd-h5cardconsole-refreshbtn");

            //上下期按钮样式
            var btPre = View.GetControl<Button>("FButtonPre");
            btPre.InvokeControlMethod("setImageUrl", "images/biz/default/AdImages/hs_intelligentPre.png");
            var btNext = View.GetControl<Button>("FButtonNext");
            btNext.InvokeControlMethod("setImageUrl", "images/biz/default/AdImages/hs_intelligentNext.png");

            //执行按钮样式
            View.GetControl<Button>("FButtonOrgExec").SetCustomPropertyValue("StyleKey", "BlueButtonStyle");

            // Margins and the white period-button style are set only for non-Html clients; Html
            // clients rely on the style keys set above.
            if (View.ClientType != ClientType.Html)
            {
                //非Html5样式

                //会计期间栏位置
                View.GetControl("FPanelYearPeriodPrevious").SetCustomPropertyValue("Margin", "15,0,0,18");
                // Loops run 1 to showPeriodCount because button and panel keys are 1-based.
                for (int i = 1; i <= showPeriodCount; i++)
                {
                    View.GetControl(pnYearPeriodKey + i.ToString()).SetCustomPropertyValue("Margin", "15,0,0,18");
                }
                //会计期间样式
                for (int i = 1; i <= showPeriodCount; i++)
                {
                    View.GetControl(btYearPeriodKey + i.ToString()).SetCustomPropertyValue("StyleKey", "WhiteButtonStyle");
                }
                View.GetControl("FPanelYearPeriodNext").SetCustomPropertyValue("Margin", "15,0,0,18");

                for (int i = 0; i <= 4; i++)
                {
                    // For i 0 to 4 this targets FPanelAutoMateMsg1 and then FPanelAutoMateMsg11 to
                    // FPanelAutoMateMsg14, because the index is appended to the text ending in 1.
                    View.GetControl("FPanelAutoMateMsg1" + (i == 0 ? "" : i.ToString())).SetCustomPropertyValue("Margin", "0,0,10,0");
                }

                //会计年期栏
                View.GetControl("FPanelYearPeriod").SetCustomPropertyValue("Margin", "20,10,0,0");
                //结账概览
                View.GetControl("FPanelOverview").SetCustomPropertyValue("Margin", "20,10,0,0");
                //自动结账建议
                View.GetControl("FPanelSuggest").SetCustomPropertyValue("Margin", "20,10,0,0");
                //核算情况
                View.GetControl("FPanelOrg").SetCustomPropertyValue("Margin", "20,10,0,0");
                //自动结账概览（当年年初-当年年末结账情况）
                View.GetControl("FPanelAutoMate").SetCustomPropertyValue("Margin", "10,0,0,0");
            }

            // Periods to offer for checkout; their list order becomes the index order in
            // allYearPeriodDic after the padding slots.
            var allPeriods = IntelligentCheckOutServiceHelper.GetCheckOutYearPeriod(Context);
            if (allPeriods.IsEmpty())
            {
                View.ShowMessage(ResManager.LoadKDString("请先启用存货核算系统并结束初始化！", "0034861000022409",
                    SubSystemType.HS));
                // With no periods the strip still needs one entry, so the server's current year
                // and month stand in as a single period after the warning.
                allPeriods = new List<Tuple<int, int>>();
                var sysTime = TimeServiceHelper.GetSystemDateTime(Context);
                allPeriods.Add(Tuple.Create<int, int>(sysTime.Year, sysTime.Month));
            }

            // Rebuilt on every initialisation; after this block its count is always a multiple of
            // ten and at least ten.
            allYearPeriodDic = new Dictionary<int, Tuple<int, int, int>>();

            #region 启用系统时可能启用的会计年期不足10个，这些需要后面补足

            // Remainder of the period count over ten; for 23 periods div is 3, so 7 padding slots
            // are added to reach 30.
            var div = allPeriods.Count % showPeriodCount;

            if (div != 0)
            {
                // The first real period will sit at index 10 - div, which is button number div on
                // the first page, so that button is selected.
                selectedIndex = div;

                var startPeriod = allPeriods.First();
                int startYear = startPeriod.Item1;
                int startPeridos = startPeriod.Item2;

                // Padding fills indexes from 9 - div down to 0, stepping forward one period each
                // time from the first returned period; with the first period at year Y period 11
                // and div 3, index 6 gets Y/12, index 5 gets Y+1/1, and index 0 gets Y+1/6.
                for (int i = showPeriodCount - div - 1; i >= 0; i--)
                {
                    if (startPeridos >= 12)
                    {
                        startYear += 1;
                        startPeridos = 1;
                    }
                    else
                    {
                        startPeridos += 1;
                    }
                    // Item3 repeats the key so a button entry can report its own index later.
                    allYearPeriodDic[i] = Tuple.Create<int, int, int>(startYear, startPeridos, i);
                }
            }

            // Real periods start after the padding, or at 0 when div is 0, and keep allPeriods
            // order from there.
            var startIndex = allYearPeriodDic.Count;

            for (int i = startIndex; i < startIndex + allPeriods.Count; i++)
            {
                allYearPeriodDic[i] = Tuple.Create<int, int, int>(allPeriods[i - startIndex].Item1,
                    allPeriods[i - startIndex].Item2, i);
            }

            #endregion

            // The first page always covers indexes 0 to 9.
            BindYearPeriodButton(0, showPeriodCount);

        }

        /// <summary>
        /// 绑定会计年期按钮及会计期间的映射关系
        /// </summary>
        /// <param name="startIndex">起始下标</param>
        /// <param name="count">绑定10个</param>
        private void BindYearPeriodButton(int startIndex, int count)
        {
            // A new dictionary replaces the old page, so keys from the previous page no longer
            // resolve.
            btYearPeriodDic = new Dictionary<string, Tuple<int, int, int>>();

            int index = 0;

            for (int i = 0; i < count; i++)
            {
                string btKey = btYearPeriodKey + (i + 1);
                string pnKey = pnYearPeriodKey + (i + 1);
                var btControl = View.GetControl<Button>(btKey);
                var pnControl = View.GetControl(pnKey);

                // Button i shows index startIndex + 9 - i, so button one holds the page's highest
                // index and button ten its lowest; because the count is a multiple of ten and
                // startIndex is a multiple of ten, a full page exists whenever this test passes
                // for i 0.
                if (allYearPeriodDic.Count > startIndex + i)
                {
                    // Example: startIndex 10 gives index 19 on button one and index 10 on button
                    // ten.
                    index = count + startIndex - i - 1;

                    btControl.Text = string.Format(ResManager.LoadKDString("{0}年{1}期", "003043000009758",
                        SubSystemType.HS), allYearPeriodDic[index].Item1, allYearPeriodDic[index].Item2);

                    // Insertion order here, button one first and button ten last, is what the
                    // paging code reads through First and Last.
                    btYearPeriodDic.Add(btKey, allYearPeriodDic[index]);

                    pnControl.Visible = true;
                }
                else
                {
                    // A button without a period has its whole panel hidden and gets no dictionary
                    // entry.
                    pnControl.Visible = false;
                }
            }
        }

        /// <summary>
        /// 选择会计年期按钮控件绑定年期值
        /// </summary>
        /// <param name="btKey"></param>
        private void BindSelectedYearPeriod(string btKey)
        {
            //还原之前选择按钮-平级其它按钮样式恢复default
            if (selectedBtYPKey != string.Empty && btKey != selectedBtYPKey)
            {
                // Html clients need only the old button's blue style removed; other clients reset
                // all ten buttons to white because they set the style as a property.
                if (View.ClientType == ClientType.Html)
                {
                    View.GetControl<Button>(selectedBtYPKey).InvokeControlMethod("setRemoveStyle", "BlueButtonStyle");
                }
                else
                {
                    for (int i = 1; i <= showPeriodCount; i++)
                    {
                        View.GetControl(btYearPeriodKey + i.ToString()).SetCustomPropertyValue("StyleKey", "WhiteButtonStyle");
                    }
                }
            }

            // The key must exist in btYearPeriodDic; every caller passes a key from the current
            // page.
            selectedBtYPKey = btKey;
            // Recovers the button number from the index: with pages starting at multiples of ten,
            // index 17 gives 10 - 7 = 3 and index 10 gives 10 - 0 = 10, matching the 1-based
            // button position.
            selectedIndex = showPeriodCount - btYearPeriodDic[selectedBtYPKey].Item3 % showPeriodCount;

            // The new button is set blue even when it is the same key as before, as happens after
            // paging to a button in the same position.
            Button currentBt = View.GetControl<Button>(selectedBtYPKey);
            currentBt.SetCustomPropertyValue("StyleKey", "BlueButtonStyle");

            View.GetControl("FLabelYearPeriod").Text = ResManager.LoadKDString("选择会计年期", "0034861000022410",
                    SubSystemType.HS) + string.Format(ResManager.LoadKDString("({0}年{1}期)", "0034861000022411",
                    SubSystemType.HS), btYearPeriodDic[selectedBtYPKey].Item1, btYearPeriodDic[selectedBtYPKey].Item2);

            //刷新四个战报组件
            BindChartData(btYearPeriodDic[selectedBtYPKey].Item1, btYearPeriodDic[selectedBtYPKey].Item2);
            // All four panels are rebuilt from the same selected year and period, each making its
            // own service call.
            BindEntryData(btYearPeriodDic[selectedBtYPKey].Item1, btYearPeriodDic[selectedBtYPKey].Item2);
            BindAutoMateOverview(btYearPeriodDic[selectedBtYPKey].Item1, btYearPeriodDic[selectedBtYPKey].Item2);
            BindAutoMateSuggest(btYearPeriodDic[selectedBtYPKey].Item1, btYearPeriodDic[selectedBtYPKey].Item2);

        }

        #endregion

        #region 绑定核算情况区域

        /// <summary>
        /// 绑定结账状态图表
        /// </summary>
        /// <param name="year"></param>
        /// <param name="period"></param>
        private void BindChartData(int year, int period)
        {
            // Positions 0 to 3 of the result are read as total organisations, closed, accounted
            // and checked out, matching the parameter order below.
            var acctgInfos = IntelligentCheckOutServiceHelper.GetAcctgStatusByYearPeriod(Context, year, period);

            // The chart gets the counts for all three steps; the rate below uses only the total
            // and the checked-out count.
            UpdateChartCheckOutStepData(acctgInfos[0], acctgInfos[1], acctgInfos[2],
                acctgInfos[3]);

            // The completion rate shows checked-out organisations over the total.
            UpdateCheckOutCompleteRate(acctgInfos[0], acctgInfos[3]);
        }

        /// <summary>
        /// 结账步骤图标数据
        /// </summary>
        /// <param name="count"></param>
        /// <param name="closeed"></param>
        /// <param name="acctged"></param>
        /// <param name="checkOuted"></param>
        private void UpdateChartCheckOutStepData(int count, int closeed, int acctged, int checkOuted)
        {
            View.GetControl("FChartCheckOUtStep").SetCustomPropertyValue("StyleKey", "KDChartControlPillarStyle");//柱图样式

            // Two stacked series share the three step categories: completed organisations per
            // step, and the remainder of the total.
            var CheckOutSet = new KDChartSeries
            {
                Brush = "#1890FF",
                Type = "column",
                DisplayName = ResManager.LoadKDString("已完成组织", "0034861000022412", SubSystemType.HS),
                Group = "Group1",
                Name = "Name1"
            };
            var CheckOutUnSet = new KDChartSeries
            {
                Brush = "#45DAD1",
                Type = "column",
                DisplayName = ResManager.LoadKDString("未完成组织", "0034861000022413", SubSystemType.HS),
                Group = "Group2",
                Name = "Name2"
            };

            var CheckOutSet1 = new KDChartSeriesPoint
            {
                XText = ResManager.LoadKDString("关账", "003043000000553", SubSystemType.HS),
                XValue = 1,
                YValue = closeed
            };
            var CheckOutSet2 = new KDChartSeriesPoint
            {
                XText = ResManager.LoadKDString("核算", "003043000000751", SubSystemType.HS),
                XValue = 2,
                YValue = acctged
            };
            var CheckOutSet3 = new KDChartSeriesPoint
            {
                XText = ResManager.LoadKDString("结账", "003043000000598", SubSystemType.HS),
                XValue = 3,
                YValue = checkOuted
            };

            // Each incomplete value is the total minus that step's completed value, so each pair
            // of columns adds up to the total.
            var CheckOutUnSet1 = new KDChartSeriesPoint
            {
                XText = ResManager.LoadKDString("关账", "003043000000553", SubSystemType.HS),
                XValue = 1,
                YValue = count - closeed
            };
            var CheckOutUnSet2 = new KDChartSeriesPoint
            {
                XText = ResManager.LoadKDString("核算", "003043000000751", SubSystemType.HS),
                XValue = 2,
                YValue = count - acctged
            };
            var CheckOutUnSet3 = new KDChartSeriesPoint
            {
                XText = ResManager.LoadKDString("结账", "003043000000598", SubSystemType.HS),
                XValue = 3,
                YValue = count - checkOuted
            };

            CheckOutSet.Points = new System.Collections.ObjectModel.Collection<KDChartSeriesPoint>() { CheckOutSet1, CheckOutSet2, CheckOutSet3 };
            CheckOutUnSet.Points = new System.Collections.ObjectModel.Collection<KDChartSeriesPoint>() { CheckOutUnSet1, CheckOutUnSet2, CheckOutUnSet3 };

            var chartSeiers = new System.Collections.ObjectModel.Collection<KDChartSeries>() { CheckOutSet, CheckOutUnSet };

            // Html charts are driven through control methods and get a computed axis unit; other
            // clients get legend and series settings as properties.
            if (View.ClientType == ClientType.Html)
            {
                //设置
                View.GetControl("FChartCheckOUtStep").InvokeControlMethod("setLegendPosition", "top");
                View.GetControl("FChartCheckOUtStep").InvokeControlMethod("setLabelsvisible", false);
                View.GetControl("FChartCheckOUtStep").InvokeControlMethod("setValueAxisLabelsTemplate", "#= value #");
                // The tooltip shows series, step, value with the localized organisation suffix,
                // and the percentage formatted by the chart library.
                View.GetControl("FChartCheckOUtStep").InvokeControlMethod("setTooltipTemplate", "#=series.name # #:category # : #=value #"
                    + ResManager.LoadKDString("个组织", "0034861000024525", SubSystemType.HS)
                    + " #= kendo.format('{0:P}', percentage) #");

                // minCurrent ends at the smallest of the three completed values; maxCurrent takes
                // each later value that is not below the running minimum.
                var minCurrent = closeed;
                var maxCurrent = closeed;
                if (minCurrent > acctged)
                {
                    minCurrent = acctged;
                }
                else
                {
                    maxCurrent = acctged;
                }
                if (minCurrent > checkOuted)
                {
                    minCurrent = checkOuted;
                }
                else
                {
                    maxCurrent = checkOuted;
                }

                // The axis must fit the tallest bar, either the largest incomplete value (total
                // minus the smallest completed) or the tracked completed value.
                double maxMajorUnit = count - minCurrent;
                if (maxMajorUnit < maxCurrent)
                {
                    maxMajorUnit = maxCurrent;
                }

                // Splits that height into three major steps; for total 10 and completed 4, 6 and 8
                // the height is max(6, 8) = 8 and the unit is ceil(8 / 3) = 3.
                var res = Math.Ceiling(maxMajorUnit / 3.0);

                // Axis unit is set before the points are pushed, so the new series render on the
                // new scale.
                View.GetControl("FChartCheckOUtStep").SetCustomPropertyValue("valueAxisMajorUnit", res);

                View.GetControl("FChartCheckOUtStep").InvokeControlMethod(
                    "updateSeriersPoints",
                    ChartAppearance.GetChartSeiers(
                        chartSeiers
                        ));
            }
            else
            {

                // Non-Html charts hide the refresh control, show the legend and labels as
                // configured, and receive the series through SeriesPointsStore.
                View.GetControl("FChartCheckOUtStep").SetCustomPropertyValue("RefreshVisibility", false);
                View.GetControl("FChartCheckOUtStep").SetCustomPropertyValue("ShowInLegend", "1");
                View.GetControl("FChartCheckOUtStep").SetCustomPropertyValue("LegendVPosition", 0);
                View.GetControl("FChartCheckOUtStep").SetCustomPropertyValue("LegendHPosition", 2);
                View.GetControl("FChartCheckOUtStep").SetCustomPropertyValue("LegendMaxWidth", 500);
                View.GetControl("FChartCheckOUtStep").SetCustomPropertyValue("LegendOrientation", 1);
                View.GetControl("FChartCheckOUtStep").SetCustomPropertyValue("LegendItemsPanelOrientation", 1);
                View.GetControl("FChartCheckOUtStep").SetCustomPropertyValue("LabelsVisibility", false);
                View.GetControl("FChartCheckOUtStep").SetCustomPropertyValue("SeriesPointsStore", ChartAppearance.GetChartSeiers(
                        chartSeiers
                        ));
            }
        }

        /// <summary>
        /// 核算完成率
        /// </summary>
        /// <param name="count"></param>
        /// <param name="checkOuted"></param>
        private void UpdateCheckOutCompleteRate(int count, int checkOuted)
        {
            // Server time is shown, in the full date and time pattern, as the moment of this
            // refresh.
            var sysTime = TimeServiceHelper.GetSystemDateTime(Context);
            View.GetControl("FLabelCheckOutDate").Text = sysTime.ToString("F");

            // A zero total would divide by zero, and it also means no dimension has finished
            // initialisation, hence the warning.
            if (count == 0)
            {
                View.GetControl("FLabelCheckOutComplete").Text = "0﹪";
                View.ShowMessage(ResManager.LoadKDString("请先启用存货核算系统并结束初始化！", "0034861000022409",
                    SubSystemType.HS));
                return;
            }

            // Convert.ToInt32 rounds the percentage to the nearest whole number: 1 of 3 gives 33,
            // 2 of 3 gives 67.
            View.GetControl("FLabelCheckOutComplete").Text = (Convert.ToString(Convert.ToInt32((double)checkOuted / (double)count * 100))) + "﹪";
        }

        /// <summary>
        /// 绑定核算区域计算维度数据
        /// </summary>
        /// <param name="year"></param>
        /// <param name="period"></param>
        private void BindEntryData(int year, int period)
        {
            // Restricts dimension lookup to the listed application id for the HS checkout and
            // uncheckout service.
            List<string> allowApps = new List<string> { "e92fc2cf27eb43e7b287cd0e4cc44954" };

            var dimensions = CommonServiceHelper.GetAllMatchCalDimesion(this.Context, "HS",
                "HS_CheckOut_UNCheckOut", allowApps);

            var entityOrg = View.BusinessInfo.GetEntity("FEntityOrg");
            var entryData = View.Model.GetEntityDataObject(entityOrg);
            // The grid is cleared and rebuilt; the BeginIniti and EndIniti calls bracket the row
            // additions.
            entryData.Clear();
            bool isCurrYearPeriod = false;
            bool checkLimit = false;

            View.Model.BeginIniti();

            int seq = 1;
            // These lists collect per-row colours and editability keyed by grid row index, applied
            // only after the view is updated.
            List<KeyValuePair<int, string>> lstCheckoutStatus = new List<KeyValuePair<int, string>>();
            List<KeyValuePair<int, string>> lstAutoMateStatus = new List<KeyValuePair<int, string>>();
            List<KeyValuePair<int, bool>> lstCheckEditable = new List<KeyValuePair<int, bool>>();

            //查询界面选中的会计年期的自动结账状态，显示在核算维度下
            var acctgResults = IntelligentCheckOutServiceHelper.GetAutoMateStatus(this.Context, year, period, null);
            // Status rows from the service are grouped by FDIMENSIONID; only the first row of each
            // group is read below.
            var autoDictionaryData = PublicFunction.GetDictInfoFromDynamicObjData<long>(acctgResults, "FDIMENSIONID");

            #region 按核算维度顺序重排核算情况

            List<CalDimension> sortDims = new List<CalDimension>();
            // Dimensions at the selected period come first, ordered by system, organisation name
            // and policy; the rest follow ordered by their own year and period first.
            var thisYearThisPeriod = dimensions.Where(i => i.CurYear == year && i.CurPeriod == period)
                                    .OrderBy(k => k.AcctSystemId).ThenBy(k1 => k1.AcctOrg.Name).ThenBy(k2 => k2.AcctPolicyId).ToList();
            sortDims.AddRange(thisYearThisPeriod);

            var otherYearPeriod = dimensions.Where(i => i.CurYear != year || i.CurPeriod != period)
                                    .OrderBy(k => k.CurYear).ThenBy(k => k.CurPeriod).ThenBy(k1 => k1.AcctSystemId)
                                    .ThenBy(k3 => k3.AcctOrg.Name).ThenBy(k2 => k2.AcctPolicyId).ToList();
            sortDims.AddRange(otherYearPeriod);

            #endregion

            foreach (var dim in sortDims)
            {
                // Dimensions that have not finished initialisation get no row, and seq is not
                // advanced for them.
                if (dim.IsEndInit == false)
                {
                    continue;
                }

                // Only rows at exactly the selected period can be checked and executed.
                isCurrYearPeriod = (dim.CurYear == year && dim.CurPeriod == period);
                // Compares year*100+period values; selecting year Y period 12 (Y*100+12) for a
                // dimension at year Y+1 period 1 (Y*100+101) gives true, so that row shows as
                // checked out.
                checkLimit = year * 100 + period < dim.CurYear * 100 + dim.CurPeriod;

                var newRow = new DynamicObject(entityOrg.DynamicObjectType);

                newRow["SEQ"] = seq;
                // Each row carries the dimension id resolved from system, organisation and policy;
                // actions and status matching use it as the row's key.
                long dimensionId = CommonServiceHelper.GetDimensionIDByAcctPolicy(Context, dim.AcctSystemId, dim.AcctOrgId, dim.AcctPolicyId);
                newRow["DIMENSIONID"] = dimensionId;
                newRow["ACCTGSYSTEMID_ID"] = dim.AcctSystemId;
                newRow["ACCTGORGID_ID"] = dim.AcctOrgId;
                newRow["ACCTPOLICYID_ID"] = dim.AcctPolicyId;
                newRow["YEARPERIOD"] = string.Format(ResManager.LoadKDString("{0}年{1}期", "003043000009758",
                    SubSystemType.HS), dim.CurYear, dim.CurPeriod);
                // YEARPERIOD shows the dimension's own current period, while VIEWYEARPERIOD shows
                // the period selected in the strip.
                newRow["VIEWYEARPERIOD"] = string.Format(ResManager.LoadKDString("{0}年{1}期", "003043000009758",
                    SubSystemType.HS), year, period);

                newRow["SUGGESTLINK"] = ResManager.LoadKDString("查看", "0034861000023297",
                        SubSystemType.HS);
                newRow["PLANEXECSET"] = ResManager.LoadKDString("设置", "0034861000022415",
                    SubSystemType.HS);

                WorkbenchAutoMateStatus autoMateStatus = WorkbenchAutoMateStatus.NoAutoMate;

                // Dimensions without a status row keep NoAutoMate and have no business name or
                // elapsed time.
                if (autoDictionaryData.ContainsKey(dimensionId))
                {
                    autoMateStatus = (WorkbenchAutoMateStatus)Convert.ToInt32(autoDictionaryData[dimensionId][0]["FAUTOMATESTATUS"]);
                    newRow["CURRBUSINESSNAME"] = autoDictionaryData[dimensionId][0]["FAUTOMATEBUSINESSNAME"];
                    var endDate = Convert.ToDateTime(autoDictionaryData[dimensionId][0]["FENDDATE"]);
                    var startDate = Convert.ToDateTime(autoDictionaryData[dimensionId][0]["FSTARTDATE"]);
                    // Elapsed time is filled only when the end is after the start, so a running or
                    // unset status leaves the cell empty.
                    if (endDate > startDate)
                    {
                        // Minutes rounded to two decimals: a 90-second run shows 1.5.
                        newRow["ElapsedTime"] = Math.Round(endDate.Subtract(startDate).TotalMinutes, 2);
                    }

                }

                newRow["AUTOMATESTATUS"] = (int)autoMateStatus;

                // Checkout status text comes from the period comparison, not from the service.
                newRow["CHECKOUTSTATUS"] = checkLimit ? ResManager.LoadKDString("已结账", "003043000000421",
                    SubSystemType.HS) : ResManager.LoadKDString("未结账", "003043000000295",
                    SubSystemType.HS);

                newRow["ISCURRYEARPERIOD"] = isCurrYearPeriod;

                // Green for checked out, red for not checked out.
                var complateForeColor = checkLimit ? "#73D13D" : "#F57582";

                var autoMateSartus = string.Empty;

                //组织颜色
                switch (autoMateStatus)
                {
                    // Stop and Failure share red; a status outside these cases leaves the colour
                    // empty.
                    case WorkbenchAutoMateStatus.NoAutoMate:
                        autoMateSartus = "#BEBEBE";
                        break;
                    case WorkbenchAutoMateStatus.Predicting:
                        autoMateSartus = "#45DAD1";
                        break;
                    case WorkbenchAutoMateStatus.Stop:
                    case WorkbenchAutoMateStatus.Failure:
                        autoMateSartus = "#F57582";
                        break;
                    case WorkbenchAutoMateStatus.End:
                        autoMateSartus = "#73D13D";
                        break;
                    default:
                        break;
                }

                // seq - 1 is the grid row index, since seq counts only rows actually added and
                // starts at 1.
                lstCheckoutStatus.Add(new KeyValuePair<int, string>(seq - 1, complateForeColor));
                lstAutoMateStatus.Add(new KeyValuePair<int, string>(seq - 1, autoMateSartus));
                lstCheckEditable.Add(new KeyValuePair<int, bool>(seq - 1, isCurrYearPeriod));

                seq++;

                entryData.Add(newRow);

            }

            // Loads the referenced system, organisation and policy objects for the id fields set
            // above; AutoExec and the row actions read those objects from the rows.
            DBServiceHelper.LoadReferenceObject(this.Context, entryData.ToArray(), entityOrg.DynamicObjectType, false);

            View.Model.EndIniti();

            var entryGrid = View.GetControl<EntryGrid>("FEntityOrg");

            // Colours and editor states are applied after UpdateView so they target the refreshed
            // grid.
            View.UpdateView("FEntityOrg");

            entryGrid.SetCellsForecolor("FCheckOutStatus", lstCheckoutStatus);//【核算情况】
            entryGrid.SetCellsForecolor("FAutoMateStatus", lstAutoMateStatus);//【自动结账状态】颜色

            foreach (var item in lstCheckEditable)
            {
                // The Checked editor is enabled only for rows at the selected period.
                View.GetFieldEditor("FCheckEd", item.Key).Enabled = item.Value;
            }
        }

        /// <summary>
        /// 更新执行后的自动结账状态
        /// </summary>
        /// <param name="checkResult"></param>
        private void UpdateAutoMateStatus(OperateResultCollection checkResult)
        {
            var entityOrg = View.BusinessInfo.GetEntity("FEntityOrg");
            var entryData = View.Model.GetEntityDataObject(entityOrg);

            // Nothing to update when the grid is empty.
            if (entryData.IsEmpty())
            {
                return;
            }

            // Results are keyed by PKValue, which AutoExec sets to the dimension id; ToDictionary
            // throws if two results share the same id.
            Dictionary<long, OperateResult> checkDict = checkResult.ToDictionary(k => Convert.ToInt64(k.PKValue), v => v);
            List<KeyValuePair<int, string>> lstAutoMateStatus = new List<KeyValuePair<int, string>>();

            for (int i = 0; i < entryData.Count; i++)
            {
                var dimId = Convert.ToInt64(entryData[i]["DIMENSIONID"]);
                // Rows that failed, lacked permission or were not run keep their current status
                // and colour.
                if (checkDict.ContainsKey(dimId) && checkDict[dimId].SuccessStatus)
                {
                    // Format "D" writes the enum's numeric value as text, the same form
                    // BindEntryData stores in AUTOMATESTATUS.
                    View.Model.SetValue("FAUTOMATESTATUS", WorkbenchAutoMateStatus.Predicting.ToString("D"), i);
                    lstAutoMateStatus.Add(new KeyValuePair<int, string>(i, "#40A9FF"));
                }
            }

            // The colour call is skipped when no row succeeded.
            if (lstAutoMateStatus.Count > 0)
            {
                EntryGrid entryGrid = View.GetControl<EntryGrid>("FEntityOrg");
                entryGrid.SetCellsForecolor("FAutoMateStatus", lstAutoMateStatus);
            }
        }

        /// <summary>
        /// 查看【智能结账建议】
        /// </summary>
        /// <param name="row"></param>
        private void ShowAutoMateLog(int row)
        {
            // The log is stored per scheme, so without a scheme id there is nothing to look up.
            if (workbenchSchemeId == 0)
            {
                string msg = ResManager.LoadKDString("工作台方案未设置或者菜单发布参数未设置，请先设置对应方案和参数！", "0034861000023080",
                    SubSystemType.HS);

                View.ShowErrMessage(msg);
                return;
            }

            var acctSys = View.Model.GetValue("FACCTGSYSTEMID", row) as DynamicObject;
            var acctOrg = View.Model.GetValue("FACCTGORGID", row) as DynamicObject;
            var acctPol = View.Model.GetValue("FACCTPOLICYID", row) as DynamicObject;
            int year = btYearPeriodDic[selectedBtYPKey].Item1;
            int period = btYearPeriodDic[selectedBtYPKey].Item2;

            // Resolves the accounting record for this row's system, organisation and policy at the
            // selected period; 0 means none exists yet.
            var checkID = CommonServiceHelper.GetAcctgID(this.Context, Convert.ToInt64(acctSys["ID"]), Convert.ToInt64(acctOrg["ID"]),
                    Convert.ToInt64(acctPol["ID"]), year, period);

            // One prompt is reused for every "no log yet" case: no record, no result, no entries,
            // or no automated entries.
            string promptMessage = string.Format(ResManager.LoadKDString("[{0}]+[{1}]+[{2}]{3}年{4}期还未自动执行过或未执行完成，待执行完成后再查看！", "0034861000022416", SubSystemType.HS),
                new object[] { acctSys["Name"], acctOrg["Name"], acctPol["Name"], year, period });

            if (checkID == 0)
            {
                View.ShowMessage(promptMessage);
                return;
            }

            // Loads the stored check result for this record and scheme; the entries hold one line
            // per automated step.
            var checkResult = LoadCheckResult(checkID);

            if (checkResult == null)
            {
                View.ShowMessage(promptMessage);
                return;
            }

            // Entries are passed whole to the log form, so it shows the stored lines, not
            // recomputed ones.
            DynamicObjectCollection billEntrys = checkResult["Entry"] as DynamicObjectCollection;

            if (billEntrys.IsEmpty())
            {
                View.ShowMessage(promptMessage);
                return;
            }

            // Business names come from the workbench setting that applies to this organisation;
            // without one the log form cannot be opened.
            var busInfoDic = GetBusName(Convert.ToInt64(acctOrg["ID"]));
            if (busInfoDic == null)
            {
                //没有智能结账设置，不能弹出日志窗体
                View.ShowErrMessage(ResManager.LoadKDString("无可用的工作台设置,请检查工作台设置是否被反启用或者被反审核！", 
                    "0034861000021966", SubSystemType.HS));
                return;
            }

            //重新计算一下节约的时间，要不然工作台设置修改后可能对不上了
            int autoMateCount = 0;
            // Durations are summed from the stored entries, so the figure follows the log rather
            // than the current workbench setting.
            TimeSpan diffSpan = default(TimeSpan);

            foreach (var entry in billEntrys)
            {
                var entryStatus = Convert.ToString(entry["AutoMateStatus"]);
                // Status is compared as text against the numeric value of NoAutoMate; only other
                // entries are counted and timed.
                if (entryStatus != Convert.ToString((int)WorkbenchAutoMateStatus.NoAutoMate))
                {

                    autoMateCount++;
                    var startDate = Convert.ToDateTime(entry["AutoMateStartDate"]);
                    var endDate = Convert.ToDateTime(entry["AutoMateEndDate"]);
                    diffSpan += endDate.Subtract(startDate);
                }
            }

            // A result whose entries were all NoAutoMate is treated as not yet run.
            if (autoMateCount == 0)
            {
                View.ShowMessage(promptMessage);
                return;
            }

            // Minutes are rounded up, so 61 seconds shows as 2 minutes.
            string message = string.Format(ResManager.LoadKDString("本流程共智能执行{0}项事务，耗时{1}分钟，比手工处理大约节省了50%时间。", "0034861000021967",
                SubSystemType.HS), autoMateCount, Math.Ceiling(diffSpan.TotalMinutes));

            DynamicFormShowParameter showParam = new DynamicFormShowParameter();
            showParam.FormId = "HS_WorkbenchAutomateLog";
            showParam.ParentPageId = View.PageId;
            showParam.OpenStyle.ShowType = ShowType.MainNewTabPage;
            // The log form receives the entries, the business setting, the three dimension ids,
            // the period and the summary text as complex parameters.
            showParam.CustomComplexParams.Add("billEntrys", billEntrys);
            showParam.CustomComplexParams.Add("busInfoDic", busInfoDic);
            showParam.CustomComplexParams.Add("acctSystemID", Convert.ToInt64(acctSys["ID"]));
            showParam.CustomComplexParams.Add("finOrgID", Convert.ToInt64(acctOrg["ID"]));
            showParam.CustomComplexParams.Add("acctPolicyId", Convert.ToInt64(acctPol["ID"]));
            showParam.CustomComplexParams.Add("year", year);
            showParam.CustomComplexParams.Add("period", period);
            showParam.CustomComplexParams.Add("SimpleMsg", message);
            // The close callback does nothing; the grid is not refreshed after viewing the log.
            View.ShowForm(showParam, (result2) => { return; });
        }

        /// <summary>
        /// 设置定时计划
        /// </summary>
        /// <param name="row"></param>
        private void SetScheduled(int row)
        {
            // The schedule form receives the scheme id, so it is required here too.
            if (workbenchSchemeId == 0)
            {
                string msg = ResManager.LoadKDString("工作台方案未设置或者菜单发布参数未设置，请先设置对应方案和参数！", "0034861000023080",
                    SubSystemType.HS);

                View.ShowErrMessage(msg);
                return;
            }

            var acctOrg = View.Model.GetValue("FACCTGORGID", row) as DynamicObject;
            NumberNameId acctOrgId = new NumberNameId(acctOrg);

            // Same organisation-level permission test as AutoExec, but one failure here blocks the
            // dialog with an error.
            bool hasPermission = BaseFunction.IsAuthorizePermission(this.Context,
View.OpenParameter.SubSystemId, View.OpenParameter.FormId,
        "5a9e551784fba6", acctOrgId.Id);

            if (!hasPermission)
            {
                var msg = string.Format(ResManager.LoadKDString("当前用户没有核算组织[{0}]-“{1}”的执行权限！", "0034861000022417",
                                                                        SubSystemType.HS), acctOrgId.Name, View.BusinessInfo.GetForm().Name);
                View.ShowErrMessage(msg);
                return;
            }

            var acctSys = View.Model.GetValue("FACCTGSYSTEMID", row) as DynamicObject;
            var acctPol = View.Model.GetValue("FACCTPOLICYID", row) as DynamicObject;

            OutStockAcctgParameters calParams = new OutStockAcctgParameters();
            // Uses the BillWizard service type, unlike the Common type used for immediate
            // execution.
            calParams.CalServiceType = CalServiceType.BillWizard;
            calParams.AcctgSys = new NumberNameId(acctSys);
            calParams.AcctgOrg = acctOrgId;
            calParams.AcctPolicy = new NumberNameId(acctPol);
            // The dimension id is read from the grid row, the period from the selected button.
            long dimensionId = Convert.ToInt64(View.Model.GetValue("FDIMENSIONID", row));
            calParams.DimensionId = dimensionId;
            calParams.UserId = Context.UserId;
            calParams.YearPeriodInfo = new YearPeriod
            {
                Year = btYearPeriodDic[selectedBtYPKey].Item1,
                Period = btYearPeriodDic[selectedBtYPKey].Item2
            };

            // The dialog receives the prepared parameters, the scheme id and the three base-data
            // ids.
            DynamicFormShowParameter showParam = new DynamicFormShowParameter();
            showParam.FormId = "HS_ScheduledSetView";
            showParam.ParentPageId = View.PageId;
            showParam.OpenStyle.ShowType = ShowType.Default;
            showParam.CustomComplexParams.Add("AcctgParameters", calParams);
            showParam.CustomComplexParams.Add("WorkbenchSchemeId", workbenchSchemeId);
            showParam.CustomComplexParams.Add("acctgSystemID", Convert.ToInt64(acctSys["ID"]));
            showParam.CustomComplexParams.Add("acctgOrgId", Convert.ToInt64(acctOrg["ID"]));
            showParam.CustomComplexParams.Add("acctPolicyId", Convert.ToInt64(acctPol["ID"]));

            // The dialog returns a boolean; true opens the scheduled-accounting list in a new tab,
            // while null or false does nothing.
            View.ShowForm(showParam, (result) =>
            {
                if (result.ReturnData != null)
                {
                    if (Convert.ToBoolean(result.ReturnData))
                    {
                        //跳转到计划任务界面
                        ListShowParameter listParam = new ListShowParameter();
                        listParam.FormId = "HS_ScheduleAcctg";
                        listParam.OpenStyle.ShowType = ShowType.MainNewTabPage;
                        View.ShowForm(listParam);
                    }
                }

            });
        }

        /// <summary>
        /// 从缓存获取工作台设置内的业务对象名称
        /// </summary>
        /// <param name="orgId"></param>
        /// <returns></returns>
        private Dictionary<string, DynamicObject> GetBusName(long orgId)
        {
            // Reads workbench settings to find which business steps apply to an organisation, for
            // the log and step-chart forms.
            var fm = MetaDataServiceHelper.Load(this.Context, "HS_WorkbenchSetting") as FormMetadata;

            var queryParam = new QueryBuilderParemeter();

            queryParam.FormId = "HS_WorkbenchSetting";

            // Only settings of the current scheme that are not forbidden and are enabled are
            // loaded.
            queryParam.FilterClauseWihtKey = String.Format(" FWorkbenchId = {0} and FFORBIDSTATUS ='A' and FENABLE = '1' ", workbenchSchemeId);

            queryParam.IsShowApproved = true;

            queryParam.IsShowUsed = true;

            var settingDatas = BusinessDataServiceHelper.LoadFromCache(this.Context, fm.BusinessInfo.GetDynamicObjectType(), queryParam);

            // Selection rule: a setting that names this organisation wins and ends the search; a
            // setting with no organisation list is kept as a fallback, and a later
            // organisation-less setting replaces an earlier one.
            DynamicObject settingData = null;
            if (settingDatas != null && settingDatas.Length > 0)
            {
                foreach (var item in settingDatas)
                {
                    var orgs = item["ACCTGORGIDS"] as DynamicObjectCollection;

                    if (orgs == null || orgs.Count == 0)
                    {
                        settingData = item;
                    }
                    else
                    {
                        //判断核算组织
                        if (orgs.Any(i => Convert.ToInt64(i["ACCTGORGIDS_ID"]) == orgId))
                        {
                            // A match found after a fallback replaces the fallback, because the
                            // loop stops only on a match.
                            settingData = item;
                            break;
                        }
                    }
                }
            }

            // Returns null when no setting applies or the chosen one has no entries; both callers
            // treat null as an error.
            if (settingData == null || (settingData["Entry"] as DynamicObjectCollection).IsEmpty())
            {
                return null;
            }

            var entryData = settingData["Entry"] as DynamicObjectCollection;

            Dictionary<string, DynamicObject> busInfoDic = new Dictionary<string, DynamicObject>();

            // Entries are added in SEQ order.
            var entries = entryData.OrderBy(o => Convert.ToInt32(o["SEQ"])).ToList();

            foreach (var entry in entries)
            {
                var busObj = entry["BusinessObjectId"] as DynamicObject;
                string busId = entry.GetValue<string>("BusinessObjectId_Id", string.Empty);
                string busName = Convert.ToString(entry["BusinessObjectName"]);
                // Key combines business object id and SEQ, so the same business object used in two
                // steps gives two keys, for example "id_1" and "id_3".
                string busIdName = string.Format("{0}_{1}", busId, entry["SEQ"]);

                if (string.IsNullOrWhiteSpace(busName))
                {
                    busName = Convert.ToString(busObj["Name"]);
                }

                // The whole entry row is stored, not just the name.
                busInfoDic[busIdName] = entry;
            }

            return busInfoDic;
        }

        /// <summary>
        /// 获取智能结账过程日志
        /// </summary>
        /// <param name="acctgId"></param>
        /// <returns></returns>
        private DynamicObject LoadCheckResult(long acctgId)
        {
            // Reads the stored result of an automated checkout for one accounting record within
            // the current scheme.
            var fm = MetaDataServiceHelper.Load(this.Context, "HS_WorkbenchCheckResult") as FormMetadata;

            QueryBuilderParemeter queryParam = new QueryBuilderParemeter();

            queryParam.FormId = "HS_WorkbenchCheckResult";

            // Filter combines the accounting id and scheme id, both numeric values formatted into
            // the clause.
            queryParam.FilterClauseWihtKey = String.Format(" FACCTGID = {0} and FWorkbenchSchemeID = {1} ", acctgId, workbenchSchemeId);

            // Uses Load rather than LoadFromCache, so the latest stored result is read.
            var datas = BusinessDataServiceHelper.Load(this.Context, fm.BusinessInfo.GetDynamicObjectType(), queryParam);


            // Returns the first match, or null when none exists.
            if (datas != null && datas.Length > 0)
            {
                return datas[0];
            }

            return null;
        }

        #endregion

        #region 绑定自动结账概览

        /// <summary>
        /// 绑定自动结账概览
        /// </summary>
        /// <param name="year"></param>
        /// <param name="period"></param>
        private void BindAutoMateOverview(int year, int period)
        {
            // Each key names a label FLABELAM plus the key; the first four are business forms and
            // the last is the error count.
            List<string> moveKeys = new List<string>
            {
                "HS_ACCOUNTOPENCLOSE","HS_CALSTOCKIN","HS_OUTSTOCKACCTG","HS_CHECKOUT_UNCHECKOUT","AUTOMATEERRORCOUNT"
            };

            // Returns a dictionary of counts and totals for the selected period.
            var result = IntelligentCheckOutServiceHelper.GetAutoMateOverview(Context, year, period);

            int rowCount = 0;

            foreach (var itemid in moveKeys)
            {
                var control = "FLABELAM" + itemid;
                // TryGetValue sets rowCount to 0 when a key is missing, so absent keys display 0,
                // never a previous key's count.
                result.TryGetValue(itemid, out rowCount);
                View.GetControl(control).Text = rowCount.ToString();
            }

            int sumTime = 0;
            int sumCount = 0;

            // Total minutes and item count default to 0 when absent.
            result.TryGetValue("AUTOMATESUMTIME", out sumTime);
            result.TryGetValue("AUTOMATESUMCOUNT", out sumCount);

            // Estimated saving is half the run time using integer division: 7 minutes gives 3.
            string msg = string.Format(ResManager.LoadKDString("已为您运行{0}分钟,自动执行{1}个事项,比手工处理大约节约{2}分钟", "0034861000022418",
                                                              SubSystemType.HS), sumTime, sumCount, sumTime / 2);

            View.GetControl("FLabelAutoMateMsg").Text = msg;
        }
        #endregion

        #region 绑定自动结账建议

        /// <summary>
        /// 绑定【智能结账建议】
        /// </summary>
        /// <param name="year"></param>
        /// <param name="period"></param>
        private void BindAutoMateSuggest(int year, int period)
        {
            // Up to five suggestions are shown, each in a fixed slot FFlowLayoutSuggestMsg1 to 5
            // with a label FLabelSuggestMsg1 to 5.
            var suggestMsgs = IntelligentCheckOutServiceHelper.GetAutoMateSuggest(Context, year, period);

            // An empty result is replaced by one placeholder message, so at least one slot is
            // always visible.
            if (suggestMsgs.IsEmpty())
            {
                suggestMsgs = new List<string>();
                suggestMsgs.Add(ResManager.LoadKDString("暂无智能结账建议，请先执行智能结账完成后，再查看建议",
                    "0034861000022419", SubSystemType.HS));
            }

            for (int i = 1; i <= 5; i++)
            {
                string msgKey = "FFlowLayoutSuggestMsg" + i.ToString();
                // Slots beyond the number of messages are hidden.
                if (i > suggestMsgs.Count)
                {
                    View.GetControl(msgKey).Visible = false;
                    continue;
                }

                View.GetControl(msgKey).Visible = true;

                string lblKey = "FLabelSuggestMsg" + i.ToString();
                // Message i goes into slot i in the order returned.
                View.GetControl(lblKey).Text = suggestMsgs[i - 1];
                View.GetControl(msgKey).InvokeControlMethod("setStylekey", "kd-infoflow-item");

            }

            string pnlKey = "FPanelSuggest";

            int singleHeight = 68;
            int labelHeight = 40;
            // Panel height is a 40 header plus 68 per message: 3 messages give 40 + 204 = 244.
            int panelheigth = labelHeight + singleHeight * suggestMsgs.Count;
            View.GetControl<Panel>(pnlKey).SetHeight(panelheigth);

        }

        #endregion

        #region 显示分步流程图

        /// <summary>
        /// 显示【分步流程图】
        /// </summary>
        /// <param name="row"></param>
        private void ShowSetpProcess(int row)
        {
            // The step chart needs the scheme to find its business settings.
            if (workbenchSchemeId == 0)
            {
                string msg = ResManager.LoadKDString("工作台方案未设置或者菜单发布参数未设置，请先设置对应方案和参数！", "0034861000023080",
                    SubSystemType.HS);

                View.ShowErrMessage(msg);
                return;
            }

            var acctSys = View.Model.GetValue("FACCTGSYSTEMID", row) as DynamicObject;
            var acctOrg = View.Model.GetValue("FACCTGORGID", row) as DynamicObject;
            var acctPol = View.Model.GetValue("FACCTPOLICYID", row) as DynamicObject;
            int year = btYearPeriodDic[selectedBtYPKey].Item1;
            int period = btYearPeriodDic[selectedBtYPKey].Item2;
            long dimensionId = Convert.ToInt64(View.Model.GetValue("FDIMENSIONID", row));

            // Checked before the toggle logic, so a missing setting shows an error even when a
            // chart is open.
            var busInfoDic = GetBusName(Convert.ToInt64(acctOrg["ID"]));
            if (busInfoDic == null)
            {
                //没有智能结账设置，不能弹出日志窗体
                View.ShowErrMessage(ResManager.LoadKDString("无可用的工作台设置,请检查工作台设置是否被反启用或者被反审核！", "0034861000021966",
                    SubSystemType.HS));
                return;
            }

            // Only one step chart is open at a time; an existing one is closed first.
            if (!string.IsNullOrWhiteSpace(showStepProcessPageId))
            {
                //关掉之前打开的页面
                var oldPage = View.GetView(showStepProcessPageId);
                if (oldPage != null)
                {
                    // Close marks the old view closed, and SendDynamicFormAction pushes that
                    // action to the client.
                    oldPage.Close();
                    View.SendDynamicFormAction(oldPage);
                }

                // Clicking the row whose chart was open only closes it, acting as a toggle.
                if (showStepProcessRow == row)
                {
                    return;
                }
            }

            // Recorded before opening so the next click can detect the same row.
            showStepProcessRow = row;

            // Defaults to three empty strings when there is no status row for this dimension.
            Tuple<string, string, string> busIdName = new Tuple<string, string, string>(string.Empty, string.Empty, string.Empty);

            // Status is queried for this one dimension at the selected period; only the first
            // returned row is used.
            var statusRows = IntelligentCheckOutServiceHelper.GetAutoMateStatus(this.Context, year, period, new List<long> { dimensionId });

            if (!statusRows.IsEmpty())
            {
                // The tuple carries business id, business name and numeric status text, in that
                // order, to the step form.
                var busId = Convert.ToString(statusRows[0]["FAUTOMATEBUSINESSID"]);
                var busName = Convert.ToString(statusRows[0]["FAUTOMATEBUSINESSNAME"]);
                var status = Convert.ToString(statusRows[0]["FAUTOMATESTATUS"]);

                busIdName = new Tuple<string, string, string>(busId, busName, status);
            }

            DynamicFormShowParameter showParam = new DynamicFormShowParameter();
            showParam.FormId = "HS_WorkbenchShowSetp";
            // Opens as a transparent floating form anchored on the location label.
            showParam.OpenStyle.ShowType = ShowType.FloatTransparent;
            showParam.OpenStyle.TagetKey = "FLabelLocation";
            // A fresh GUID is assigned as the page id and stored so the chart can be found and
            // closed on the next click.
            showStepProcessPageId = showParam.PageId = Guid.NewGuid().ToString();
            // Fixed 330 by 640 size with resizing turned off.
            showParam.Height = 640;
            showParam.Width = 330;
            showParam.Resizable = false;
            showParam.CustomComplexParams.Add("busIdName", busIdName);
            showParam.CustomComplexParams.Add("busInfoDic", busInfoDic);
            showParam.CustomComplexParams.Add("acctSystemID", Convert.ToInt64(acctSys["ID"]));
            showParam.CustomComplexParams.Add("finOrgID", Convert.ToInt64(acctOrg["ID"]));
            showParam.CustomComplexParams.Add("acctPolicyId", Convert.ToInt64(acctPol["ID"]));
            showParam.CustomComplexParams.Add("year", year);
            showParam.CustomComplexParams.Add("period", period);
            showParam.CustomComplexParams.Add("dimensionId", dimensionId);
            // The accounting id may be 0 when the period has no record; it is passed on as is.
            var acctgId = CommonServiceHelper.GetAcctgID(Context, Convert.ToInt64(acctSys["ID"]), Convert.ToInt64(acctOrg["ID"]),
                Convert.ToInt64(acctPol["ID"]), year, period);
            showParam.CustomComplexParams.Add("acctgId", acctgId);

            // Clearing the stored page id on close means a later click on the same row reopens the
            // chart instead of toggling.
            View.ShowForm(showParam, (result) =>
            {
                //关闭流程图
                showStepProcessPageId = string.Empty;

            });

        }

        #endregion

    }
}
