/*
 * Drives a form that splits historical accounting data by fiscal period. It loads the selectable
 * years and periods once, picks a display mode from system profiles and the already-split range,
 * and shows or locks buttons, period pickers and a progress bar to match. Starting or continuing a
 * split sends the chosen yyyymm range and the cover flag to a prepare service and keeps the
 * returned compute id. OnQueryProgressValue then polls that id, refreshes the newest cached log
 * rows and, on completion, recomputes mode, messages and default periods. On opening, an
 * in-progress split from the same process is reattached; one left by another process is marked
 * failed and accounting is unlocked. Other buttons open the split log list, rebuild the cost
 * voucher view and upgrade split table key columns as background tasks.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Kingdee.BOS.VerificationHelper;
using Kingdee.BOS.VerificationHelper.Verifiers;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.ServiceHelper;
using IxbeNo.FIN.HS.Common.Core;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using IxbeNo.Core.MFG.Common;
using IxbeNo.Core.MFG.Utils;
using Kingdee.BOS.Core.List;

namespace IxbeNo.FIN.HS.Business.PlugIn.EnableSpliteTable
{
    /// <summary>
    /// 开始异期拆分表客户端插件
    /// </summary>
    [Description("启用拆分表的客户端插件")]
    public class EnableSplitTable : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// Id returned by SplitePrepare; OnQueryProgressValue polls and finally destroys the task
        /// item under this id, so it must be set before the progress bar starts.
        /// </summary>
        private string ComputeId = string.Empty; //拆分计算编号
        private bool isEnabledSplitTable; // 是否启用过拆分表
        private bool isUpdateSplitTable; //执行是否更新过表
        /// <summary>
        /// Besides the listed values, 6 means HS has started its own split table generation and 0
        /// is only a placeholder before SetMode reassigns it; SetContry keeps its defaults for any
        /// unlisted value.
        /// </summary>
        private int mode = 1; // 1代表初次启用界面模式，2:启用后界面模式，3:覆盖模式,4:全部已拆分完模式,5:正在拆分模式
        /// <summary>
        /// Reset to false in StartProgressBar and set true on the first poll reporting 100, so
        /// completion handling runs once per split.
        /// </summary>
        private bool executeState; // true代表已执行完成，false为执行中
        private bool isStartHsSpliteTable; // 是否启动了HS产生拆分表
        /// <summary>
        /// Only ever set to true, in SetMode; it helps gate the key upgrade button.
        /// </summary>
        private bool isSqlServerDB;

        /// <summary>
        /// 会计年度已拆分会计期间
        /// </summary>
        private Dictionary<int, List<int>> yearPeriodDic;

        /// <summary>
        /// 拆分日志绑定的集合
        /// </summary>
        private DynamicObjectCollection bindEntityRows;

        /// <summary>
        /// 显示日志行集总时间
        /// </summary>
        private int showLogTime;

        public override void PreOpenForm(PreOpenFormEventArgs e)
        {
            LicenseVerifier.CheckViewOnlyOperation(e.Context, e.OpenParameter.Caption);
            base.PreOpenForm(e);
        }

        /// <summary>
        /// 初始化参数
        /// </summary>
        /// <param name="e"></param>
        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);
            // Every method that reads years or periods indexes into yearPeriodDic, so it is filled
            // during initialization.
            InitParamters();
        }

        public override void ButtonClick(ButtonClickEventArgs e)
        {
            base.ButtonClick(e);

            if (!e.Cancel)
            {
                //开始,继续 拆分表操作，检查年、期有效性
                if (e.Key.ToUpperInvariant() == "FCONTINUESPLIT" || e.Key.ToUpperInvariant() == "FEXECSPLITTABLE")
                {
                    // Continue and start share the same range check; a cancelled event skips the
                    // split below.
                    e.Cancel = !CheckPeriod();
                }
            }


            if (!e.Cancel)
            {
                //开始拆分表
                if (e.Key.ToUpperInvariant() == "FEXECSPLITTABLE" || e.Key.ToUpperInvariant() == "FCONTINUESPLIT")
                {
                    // Periods are packed as year*100+period, e.g. year 2023 and period 5 give
                    // 202305.
                    int startPeriod = Convert.ToInt32(this.View.Model.GetValue("FYEAR")) * 100 +
                                      Convert.ToInt32(this.View.Model.GetValue("FPERIOD"));
                    int endPerid = Convert.ToInt32(this.View.Model.GetValue("FENDYEAR")) * 100 +
                                   Convert.ToInt32(this.View.Model.GetValue("FENDPERIOD"));

                    // 202305 to 202405 gives 100 and starts at once, while 202305 to 202406 gives
                    // 101 and asks first.
                    if ((endPerid - startPeriod) > 100)
                    {
                        string message =
                            string.Format(
                                ResManager.LoadKDString("您选择的拆分会计期间大于一年，这将会操作等待很久，等待期间将不能操作其他计算任务和不能终止拆分操作，是否要继续？", "0034861000021662", SubSystemType.FIN), "");

                        // The confirmation is asynchronous; the split starts only inside the
                        // callback when the user answers Yes, and nothing happens on No.
                        this.View.ShowWarnningMessage(message, "", MessageBoxOptions.YesNo, opResult =>
                        {
                            if (opResult == MessageBoxResult.Yes)
                            {
                                DoSplite();
                            }
                        }, MessageBoxType.Question);
                    }
                    else
                    {
                        DoSplite();
                    }
                }
            }

            //查看拆分日志
            if (e.Key.ToUpperInvariant() == "FLOOKSPLITELOG")
            {
                // Opens the split log list as a modal dialog; the polled log grid shows only the
                // newest rows.
                ListShowParameter showParam = new ListShowParameter();
                showParam.FormId = "HS_SpliteTableLog";
                showParam.OpenStyle.ShowType = ShowType.Modal;
                this.View.ShowForm(showParam);
            }

            // 重建视图
            if (e.Key.ToUpperInvariant() == "FREBUILDVIEW")
            {
                DoRebuildView();
            }
            // 拆分表更新主键类型
            if (e.Key.ToUpperInvariant() == "FUPDATESPLITETABLE")
            {
                DoUpdateTablePrimaryKey();
            }
        }

        /// <summary>
        /// 初始化参数
        /// </summary>
        private void InitParamters()
        {
            // Maps each year to its periods sorted ascending, e.g. rows (2023,2),(2023,1),(2024,1)
            // give {2023:[1,2], 2024:[1]}; years keep the order of their first appearance in the
            // rows, and only years are deduplicated.
            this.yearPeriodDic = new Dictionary<int, List<int>>();
            DynamicObjectCollection rows =
                SpliteHistoryTableServiceHelper.GetDefaultYearPeriod(this.Context);
            List<int> yearList =
                rows.Select(s => Convert.ToInt32(s["FYEAR"])).Distinct().ToList();
            foreach (int year in yearList)
            {
                this.yearPeriodDic.Add(year,
                    rows.Where(w => Convert.ToInt32(w["FYEAR"]) == year).OrderBy(o => o["FPERIOD"])
                        .Select(s => Convert.ToInt32(s["FPERIOD"])).ToList());
            }
        }

        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            // Applies the mode decided in AfterCreateNewData, which is 5 if a running split was
            // reattached.
            SetContry(this.mode);
        }

        public override void AfterCreateNewData(EventArgs e)
        {
            base.AfterCreateNewData(e);
            // SetMode runs before InProgress so a reattached split can overwrite the mode with 5;
            // SetYearPeriod binds the year and period combos the user will edit.
            SetMode();
            InProgress();
            this.SetSpliteMessage();
            this.SetYearPeriod();
        }
        public override void BeforeBindData(EventArgs e)
        {
            base.BeforeBindData(e);
            this.View.OpenParameter.Status = OperationStatus.ADDNEW;
        }

        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);
            switch (e.Field.Key)
            {
                case "FYEAR":
                    // A new year rebinds the period list to that year's periods and selects its
                    // first; the year must be a key of yearPeriodDic, which holds while the combos
                    // are bound from its keys.
                    SetPeriod(base.View.Context, Convert.ToInt32(e.NewValue), "FPERIOD",
                        this.yearPeriodDic[Convert.ToInt32(e.NewValue)].First());
                    break;
                case "FENDYEAR":
                    SetPeriod(base.View.Context, Convert.ToInt32(e.NewValue), "FENDPERIOD",
                        this.yearPeriodDic[Convert.ToInt32(e.NewValue)].First());
                    break;
                case "FISCOVERMODE":
                    // Toggling cover mode resets the default range, then recomputes the mode (3
                    // when checked) and reapplies control states.
                    SetYearPeriod();
                    SetMode();
                    SetContry(this.mode);
                    break;
            }
        }

        public override void BeforeUpdateValue(BeforeUpdateValueEventArgs e)
        {
            base.BeforeUpdateValue(e);
            // Builds the range as it would be after this change, so the check runs before the
            // model accepts the value.
            int startYear = Convert.ToInt32(this.View.Model.GetValue("FYEAR"));
            int startPeriod = Convert.ToInt32(this.View.Model.GetValue("FPERIOD"));
            int endYear = Convert.ToInt32(this.View.Model.GetValue("FENDYEAR"));
            int endPeriod = Convert.ToInt32(this.View.Model.GetValue("FENDPERIOD"));
            switch (e.Key)
            {
                case "FYEAR":
                    startYear = Convert.ToInt32(e.Value);
                    // Mirrors DataChanged, which resets the period to the first period of the new
                    // year.
                    startPeriod = this.yearPeriodDic[startYear].First();
                    break;
                case "FPERIOD":
                    startPeriod = Convert.ToInt32(e.Value);
                    break;
                case "FENDYEAR":
                    endYear = Convert.ToInt32(e.Value);
                    endPeriod = this.yearPeriodDic[endYear].First();
                    break;
                case "FENDPERIOD":
                    endPeriod = Convert.ToInt32(e.Value);
                    break;
                case "FISCOVERMODE":
                    // Cover mode cannot be switched while splitting has never been enabled;
                    // returning here skips the range checks.
                    if (!this.isEnabledSplitTable)
                    {
                        e.Cancel = true;
                        this.View.ShowMessage(
                            ResManager.LoadKDString("您还未启用拆分表操作！", "0034861000021663", SubSystemType.FIN));
                        return;
                    }
                    break;
            }

            e.Cancel = !CheckYearPeriod(startYear, startPeriod, endYear, endPeriod);
            if (!e.Cancel)
            {
                if (e.Key == "FENDYEAR")
                {
                    // For an end-year change the cover check uses that year's last period, the
                    // widest end the user can then pick, not the first period DataChanged will
                    // select.
                    endPeriod = this.yearPeriodDic[endYear].Last();
                }
                // Rejects only when cover mode is on and the service reports the end period is not
                // contiguous with the split data.
                e.Cancel = !CheckIsCoverMode(endYear, endPeriod);
            }
        }

        /// <summary>
        /// 设置控件是否显示
        /// </summary>
        private void SetContry(int mode)
        {
            // Defaults: both buttons visible and enabled, end year and period locked, start year
            // and period editable, progress bar hidden; each mode below changes only some of them.
            bool isContinueVisable = true;
            bool isSplitVisable = true;
            bool isSplitEnable = true;
            bool isContinueEnable = true;
            bool isCoverModeEnable = true;
            bool isPeriodVisible = false;
            bool isContryEnable = false;
            bool isSplitBtnEnable = false;
            bool isPeriodEnable = true;
            bool spliteTableEnable = this.isEnabledSplitTable;
            bool isStartHsSplite = this.isStartHsSpliteTable;
            switch (mode)
            {
                case 1:
                    isContinueVisable = false;
                    break;
                case 2:
                    isSplitVisable = false;
                    break;
                case 3:
                    isSplitVisable = false;
                    // Cover mode is the only mode that unlocks the end year and period.
                    isSplitBtnEnable = true;
                    break;
                case 4:
                    isContinueVisable = false;
                    isSplitVisable = false;
                    break;
                // 正在拆分中的状态
                case 5:
                    // While splitting, the button hidden in the matching idle mode stays hidden:
                    // start if splitting had been enabled, continue if not.
                    if (this.isEnabledSplitTable)
                    {
                        isSplitVisable = false;
                    }
                    else
                    {
                        isContinueVisable = false;
                    }

                    isSplitEnable = false;
                    isContinueEnable = false;
                    isCoverModeEnable = false;
                    isContryEnable = true;
                    isPeriodEnable = false;
                    isPeriodVisible = true;
                    break;
                case 6:
                    isContinueVisable = false;
                    isSplitVisable = false;
                    isSplitEnable = false;
                    isContinueEnable = false;
                    isCoverModeEnable = false;
                    isPeriodEnable = false;
                    break;
            }
            //开始按钮
            this.View.StyleManager.SetVisible("FEXECSPLITTABLE", "SetTableSplitEnabled", isSplitVisable);
            //继续拆分按钮
            this.View.StyleManager.SetVisible("FCONTINUESPLIT", "SetTableSplitEnabled", isContinueVisable);


            this.View.StyleManager.SetEnabled("FEXECSPLITTABLE", "SetTableSplitEnabled", isSplitEnable);
            this.View.StyleManager.SetEnabled("FCONTINUESPLIT", "SetTableSplitEnabled", isContinueEnable);
            this.View.StyleManager.SetVisible("FProgressBar", "SetTableSplitEnabled", isContryEnable);
            this.View.StyleManager.SetEnabled("FISCOVERMODE", "SetTableSplitEnabled", isCoverModeEnable);
            this.View.GetControl("FENDYEAR").SetEnabled("SetTableSplitEnabled", isSplitBtnEnable);
            this.View.GetControl("FENDPERIOD").SetEnabled("SetTableSplitEnabled", isSplitBtnEnable);
            this.View.GetControl("FYEAR").SetEnabled("SetTableSplitEnabled", isPeriodEnable);
            this.View.GetControl("FPERIOD").SetEnabled("SetTableSplitEnabled", isPeriodEnable);

            // Rebuild view and its period count are shown once split tables are enabled or HS
            // started its split, regardless of mode.
            View.StyleManager.SetVisible("FREBUILDVIEW", "SetTableSplitEnabled",
                spliteTableEnable || isStartHsSplite);
            View.StyleManager.SetVisible("FRebuildViewPeriodCount", "SetTableSplitEnabled",
                spliteTableEnable || isStartHsSplite);
            // && binds tighter than ||, so this reads (enabled and isUpdateSplitTable and SQL
            // Server) or HS split started.
            View.StyleManager.SetVisible("FUPDATESPLITETABLE", "SetTableSplitEnabled",
                spliteTableEnable && this.isUpdateSplitTable && this.isSqlServerDB || isStartHsSplite);

            // Panel sizing changes only when the form has the progress bar control; larger values
            // are passed when the bar is shown, which only mode 5 does.
            if (this.View.GetControl<ProgressBar>("FProgressBar") != null)
            {
                if (!isPeriodVisible)
                {
                    CommonBusinessUtils.HideProgressBarPanel(View, "FPanelProgress", 0);
                    CommonBusinessUtils.HideProgressBarPanel(View, "FPanel1", 180);
                }
                else
                {
                    CommonBusinessUtils.HideProgressBarPanel(View, "FPanelProgress", 100);
                    CommonBusinessUtils.HideProgressBarPanel(View, "FPanel1", 280);
                }
            }
        }

        /// <summary>
        /// 设置模式
        /// </summary>
        private void SetMode()
        {
            // Each call rereads both profiles and the enabled flag, so the mode follows changes
            // made by a finished split or key upgrade.
            string updateInt2Bigint =
                CommonServiceHelper.GetSystemProfile(base.Context, 0L, "HS", "SPLITEUPDATEINT2BIGINT", "0");
            // True while the profile still holds its default "0".
            isUpdateSplitTable = updateInt2Bigint == "0";
            string startSplite =
                CommonServiceHelper.GetSystemProfile(base.Context, 0L, "HS", "STARTHSSPLITTABLE", "0");
            isStartHsSpliteTable = startSplite != "0";
            this.isEnabledSplitTable =
                CBSplitTableServiceHelper.EnabledSplitTable(base.Context);
            if (base.Context.DatabaseType == DatabaseType.MS_SQL_Server)
            {
                this.isSqlServerDB = true;
            }
            // Later assignments override earlier ones, so 6 wins over 3, 3 over 4, and 4 over 2 or
            // 1.
            this.mode = this.isEnabledSplitTable ? 2 : 1;
            var alreadySplitPeriod =
                SpliteHistoryTableServiceHelper.GetAlreadySplitPeriod(base.Context);
            // Earliest selectable period, e.g. first year 2020 with first period 1 gives 202001;
            // yearPeriodDic must not be empty, or First throws.
            var FirstPeriod = this.yearPeriodDic.Keys.First() * 100 +
                              this.yearPeriodDic[this.yearPeriodDic.Keys.First()].First();
            // Mode 4 hides both buttons when the already-split range starts at the earliest
            // selectable period.
            if (!alreadySplitPeriod.IsNullOrEmpty() && (alreadySplitPeriod.Item1 == FirstPeriod))
            {
                this.mode = 4;
            }

            if (Convert.ToBoolean(this.View.Model.GetValue("FISCOVERMODE")))
            {
                this.mode = 3;
            }
            if (isStartHsSpliteTable)
            {
                this.mode = 6;
            }
        }

        /// <summary>
        /// 判断年期是否合法
        /// </summary>
        /// <param name="startYear">周期开始年</param>
        /// <param name="startPeriod">开始期间</param>
        /// <param name="endYear">结束年</param>
        /// <param name="endPeriod">结束期间</param>
        /// <returns></returns>
        private bool CheckYearPeriod(int startYear, int startPeriod, int endYear, int endPeriod)
        {
            // Compares the year first, then the period within the same year: 2023/5 to 2023/3 is
            // rejected, 2022/12 to 2023/1 passes, and an equal start and end is allowed.
            if (startYear > endYear || (startYear == endYear && startPeriod > endPeriod))
            {
                this.View.ShowMessage(ResManager.LoadKDString("结束年期不能小于开始年期！", "003043000000481", SubSystemType.FIN));
                return false;
            }
            return true;
        }

        /// <summary>
        /// 判断是否为覆盖模式并满足覆盖条件
        /// </summary>
        /// <param name="endYear"></param>
        /// <param name="endPeriod"></param>
        /// <returns></returns>
        private bool CheckIsCoverMode(int endYear, int endPeriod)
        {
            if (Convert.ToBoolean(this.View.Model.GetValue("FISCOVERMODE")))
            {
                // The service gets only the end, packed as yyyymm.
                if (!SpliteHistoryTableServiceHelper.CheckIsCoverMode(base.Context, (endYear * 100 + endPeriod)))
                {
                    this.View.ShowMessage(ResManager.LoadKDString("在覆盖模式下你选择的待拆分会计期间与已经拆分的会计期间必须保持连续性！", "0034861000021664", SubSystemType.FIN));
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 设置年、期的ComboxItem
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="yearKey"></param>
        /// <param name="year"></param>
        /// <param name="periodKey"></param>
        /// <param name="period"></param>
        private void SetYear(Context ctx, string yearKey, int year, string periodKey, int period)
        {
            // Rebinds the year combo from every key, sets the year, then binds that year's periods
            // and selects the given one, so the period list always matches the year.
            CommonBusinessUtils.BindComboxByKey(ctx, this.View,
                this.yearPeriodDic.Keys.Select(a => a.ToString()).ToList(), yearKey);
            View.Model.SetValue(yearKey, year);
            this.SetPeriod(ctx, year, periodKey, period);
        }

        /// <summary>
        /// 绑定期间
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="year"></param>
        /// <param name="periodKey"></param>
        /// <param name="period"></param>
        private void SetPeriod(Context ctx, int year, string periodKey, int period)
        {
            // The year must be a key of yearPeriodDic or the lookup throws.
            List<string> combItems = this.yearPeriodDic[year].Select(a => a.ToString()).ToList();
            CommonBusinessUtils.BindComboxByKey(ctx, this.View,
                combItems, periodKey);
            View.Model.SetValue(periodKey, period);
        }

        /// <summary>
        /// 设置年期
        /// </summary>
        private void SetYearPeriod()
        {
            // The start defaults to the earliest period. The end defaults to the period just
            // before the already-split range, or to the latest period if nothing is split yet.
            var alreadySplitPeriod =
                SpliteHistoryTableServiceHelper.GetAlreadySplitPeriod(base.Context);
            var year = this.yearPeriodDic.Keys.First();
            var period = this.yearPeriodDic[year].First();
            int endYear = 0, endPeriod = 0;
            List<int> yearList = this.yearPeriodDic.Keys.ToList();
            if (!alreadySplitPeriod.IsNullOrEmpty())
            {
                // Unpacks yyyymm, e.g. 202305 gives year 2023 and period 5.
                endYear = alreadySplitPeriod.Item1 / 100;
                endPeriod = alreadySplitPeriod.Item1 - (endYear * 100);
                // At the first period of a year, step back to the previous year's last period,
                // e.g. 202301 becomes 202212; with no earlier year the end stays at the split
                // start.
                if (this.yearPeriodDic[endYear].First() == endPeriod)
                {
                    int index = yearList.IndexOf(endYear);
                    if (index > 0)
                    {
                        endYear = yearList[index - 1];
                        endPeriod = this.yearPeriodDic[endYear].Last();
                    }
                }
                else
                {
                    // Otherwise step back one place in the year's sorted list, e.g. 202305 with
                    // periods 1..12 becomes 202304; the period must be in that list.
                    endPeriod = this.yearPeriodDic[endYear][this.yearPeriodDic[endYear].IndexOf(endPeriod) - 1];
                }
            }
            else
            {
                endYear = this.yearPeriodDic.Keys.Last();
                endPeriod = this.yearPeriodDic[endYear].Last();
            }
            this.SetYear(View.Context,
                "FYEAR",
                year,
                "FPERIOD",
                period
                );
            this.SetYear(View.Context,
                "FENDYEAR",
                endYear,
                "FENDPERIOD",
                endPeriod
            );
        }

        /// <summary>
        /// 设置拆分进度消息
        /// </summary>
        private void SetSpliteMessage()
        {
            // Shows the split range as "start~end。" followed by the failed period, if any; with
            // neither, an empty text is written.
            StringBuilder sb = new StringBuilder();
            var alreadySplitPeriod =
                SpliteHistoryTableServiceHelper.GetAlreadySplitPeriod(base.Context);
            if (!alreadySplitPeriod.IsNullOrEmpty())
            {
                sb.AppendFormat("{0}~{1}。", alreadySplitPeriod.Item1, alreadySplitPeriod.Item2);
            }
            DynamicObject failObj =
                SpliteHistoryTableLogServiceHelper.LoadSpliteTableLogByState(this.Context, SpliteStateEnum.Fail);
            if (!failObj.IsNullOrEmpty())
            {
                sb.AppendFormat(ResManager.LoadKDString("当前拆分失败的期间为{0}", "0034861000021665", SubSystemType.FIN),
                    failObj["YEARPERIOD"]);
            }
            this.View.Model.SetValue("FALREADYSPLITEPERIOD", sb.ToString());
        }

        /// <summary>
        /// 判断年、期是否有效
        /// </summary>
        private Boolean CheckPeriod()
        {
            // Same rule as CheckYearPeriod but on the committed model values, checked when start
            // or continue is pressed.
            int startYear = Convert.ToInt32(this.Model.GetValue("FYEAR"));
            int startPeriod = Convert.ToInt32(this.Model.GetValue("FPERIOD"));
            int endYear = Convert.ToInt32(this.Model.GetValue("FENDYEAR"));
            int endPeriod = Convert.ToInt32(this.Model.GetValue("FENDPERIOD"));

            if (startYear > endYear || (startYear == endYear && startPeriod > endPeriod))
            {
                this.View.ShowMessage(ResManager.LoadKDString("结束年期不能小于开始年期！", "003043000000481", SubSystemType.FIN));
                return false;
            }
            return true;
        }

        /// <summary>
        /// 执行拆分表
        /// </summary>
        private void DoSplite()
        {
            OperateOption operateOption = OperateOption.Create();
            // Reads the committed range as yyyymm values plus the cover flag and hands them to
            // StartSplite.
            int startPeriod = Convert.ToInt32(this.View.Model.GetValue("FYEAR")) * 100 +
                              Convert.ToInt32(this.View.Model.GetValue("FPERIOD"));
            int endPeriod = Convert.ToInt32(this.View.Model.GetValue("FENDYEAR")) * 100 +
                            Convert.ToInt32(this.View.Model.GetValue("FENDPERIOD"));
            bool isCoverMode = Convert.ToBoolean(this.View.Model.GetValue("FISCOVERMODE"));
            StartSplite(startPeriod, endPeriod, isCoverMode);
        }

        /// <summary>
        /// 重建视图
        /// </summary>
        private void DoRebuildView()
        {
            // Parameters go by position to the named ReBuildCostVoucherView method: context, the
            // FRebuildViewPeriodCount value, then this task's own id.
            var progressTask = new TaskProxyItem();
            var valueList = new List<object>();
            int count = Convert.ToInt32(this.View.Model.GetValue("FRebuildViewPeriodCount"));
            valueList.Add(this.Context);
            valueList.Add(count);
            valueList.Add(progressTask.TaskId);
            progressTask.ClassName = "IxbeNo.FIN.App.Core.PartionTableService,IxbeNo.FIN.App.Core";
            progressTask.MethodName = "ReBuildCostVoucherView";
            progressTask.Parameters = valueList.ToArray();
            // The loading form runs the task; the success notice appears only in the completion
            // callback.
            FormUtils.ShowLoadingForm(View, progressTask, null, false, o =>
            {
                View.ShowNotificationMessage(ResManager.LoadKDString("重建成本凭证视图成功！", "0033125000024461", SubSystemType.FIN));
            });
        }

        /// <summary>
        /// 拆分表更新主键类型
        /// </summary>
        private void DoUpdateTablePrimaryKey()
        {
            // Runs SpliteUpdateInt2Bigint as a background task with the context as its only
            // parameter.
            var progressTask = new TaskProxyItem();
            var valueList = new List<object>();
            valueList.Add(this.Context);
            progressTask.ClassName = "IxbeNo.FIN.App.Core.SplitHistoryTableService,IxbeNo.FIN.App.Core";
            progressTask.MethodName = "SpliteUpdateInt2Bigint";
            progressTask.Parameters = valueList.ToArray();
            FormUtils.ShowLoadingForm(View, progressTask, null, false, o =>
            {
                View.ShowNotificationMessage(ResManager.LoadKDString("升级拆分表主键字段成功！", "0034861000024886", SubSystemType.FIN));
            });
            // The flag is cleared once the loading form is shown, not in the callback; button
            // visibility changes only when SetContry next runs, and SetMode rereads the profile
            // anyway.
            this.isUpdateSplitTable = false;
        }

        /// <summary>
        /// 开始拆分
        /// </summary>
        /// <param name="startPeriod"></param>
        /// <param name="endPeriod"></param>
        private void StartSplite(int startPeriod, int endPeriod, bool isCoverMode)
        {
            OperateOption operateOption = OperateOption.Create();
            operateOption.SetVariableValue("startPeriod", startPeriod);
            operateOption.SetVariableValue("endPeriod", endPeriod);
            operateOption.SetVariableValue("isCoverMode", isCoverMode);

            // SplitePrepare gets the range and cover flag through option variables and returns the
            // id used for polling.
            this.ComputeId =
                SpliteHistoryTableServiceHelper.SplitePrepare(base.Context, operateOption);

            StartProgressBar();
            // Locks the form in the splitting layout; this.mode stays unchanged until polling
            // finishes.
            SetContry(5);
        }

        private void StartProgressBar()
        {
            // Resets the poll counter and completion flag, so each split handles completion once
            // and refreshes the log on its first poll.
            this.showLogTime = 0;
            this.executeState = false;
            //绑定进度日志
            var entity = this.View.Model.BusinessInfo.GetEntity("FLogEntity");
            // Keeps the log entity's row collection; ShowSpliteLogCache appends to it, so this
            // must run before polling.
            bindEntityRows = base.View.Model.GetEntityDataObject(entity);
            View.GetControl("FProgressBar").InvokeControlMethod("SetCurrentValue", 0);
            View.GetControl<ProgressBar>("FProgressBar").Start(3);
            View.GetControl<ProgressBar>("FProgressBar").SetFoldingStyle(true);
        }

        public override void OnQueryProgressValue(QueryProgressValueEventArgs e)
        {
            base.OnQueryProgressValue(e);
            try
            {
                // Each poll reads the task item for ComputeId; an exception here reports 100 and
                // restores the controls.
                var taskItem =
                    SpliteHistoryTableServiceHelper.GetTaskProgressValue(base.Context, this.ComputeId);
                e.Value = taskItem.ProgressValue;
                e.Caption = taskItem.Message;

                // 优化完成最后界面没有刷新完成日志的问题
                if (taskItem.ProgressValue >= 100 && !this.executeState)
                {
                    // 12次保证完成后最后执行完成界面初始化后在去刷新日志，12倍数没有什么特别意义
                    this.showLogTime = 12;
                }
                // showLogTime grows by 3 per poll, so the log refreshes when it is 0, 12, 24 and
                // so on, every fourth poll; forcing 12 at completion makes the last poll refresh
                // too.
                if (!this.executeState && this.showLogTime%12 == 0)
                {
                    ShowSpliteLogCache(taskItem.ProgressValue);
                }
                // Runs once per split: recomputes mode, controls, message and default range from
                // the new split state, then frees the task item and the cached log.
                if (taskItem.ProgressValue >= 100 && !this.executeState)
                {
                    this.executeState = true;
                    this.showLogTime = 0;
                    this.mode = 0;
                    this.SetMode();
                    this.SetContry(this.mode);
                    this.SetSpliteMessage();
                    this.SetYearPeriod();
                    SpliteHistoryTableServiceHelper.DestroyTaskItem(base.Context, this.ComputeId);
                    FINCacheCoreManager.ClearCache(this.Context, "SpliteTableLog");
                }
                this.showLogTime += 3;
            }
            catch (Exception exception)
            {
                // Reports 100 to the bar, shows the error and logs it with its stack trace, then
                // restores the controls from a fresh mode.
                e.Value = 100;
                this.View.ShowMessage(exception.Message);
                LoggerWithContext.Info(base.Context, "OnQueryProgressValue",
                    string.Format("{0}{1}", exception.Message, exception.StackTrace));
                this.mode = 0;
                this.SetMode();
                this.SetContry(this.mode);
            }
        }

        /// <summary>
        /// 查找正在执行的拆分会计期间，并进度条
        /// </summary>
        public void InProgress()
        {
            // Looks for a split log row still marked in progress; with none, there is nothing to
            // reattach.
            DynamicObject inProgressObj =
                SpliteHistoryTableLogServiceHelper.LoadSpliteTableLogByState(this.Context, SpliteStateEnum.InProgress);
            if (inProgressObj.IsNullOrEmpty())
            {
                return;
            }
            Process p = System.Diagnostics.Process.GetCurrentProcess();
            int pId = p.Id;
            if (pId != Convert.ToInt32(inProgressObj["PROCESSESID"]))
            {
                // 如果进程ID不相等了则说明，已经跨进程处理，如升级，重启 则需要将状态变为失败。
                SpliteHistoryTableLogServiceHelper.InProgressToFail(this.Context, inProgressObj);
                SpliteHistoryTableServiceHelper.UnlockAccounting(this.Context);
                return;
            }
            OperateOption operateOption = OperateOption.Create();
            // Reattaching passes the stored compute id instead of a range, and SplitePrepare
            // returns the id to poll.
            operateOption.SetVariableValue("computeId", inProgressObj["COMPUTEID"].ToString());
            this.ComputeId =
                    SpliteHistoryTableServiceHelper.SplitePrepare(base.Context, operateOption);

            StartProgressBar();
            // AfterBindData applies mode 5, which shows the progress layout.
            this.mode = 5;
        }

        /// <summary>
        /// 显示详细日志
        /// </summary>
        /// <param name="progressValue"></param>
        public void ShowSpliteLogCache(int progressValue)
        {
            // Redraws the log grid from the cached log: clears it, then adds a tip row and at most
            // the 30 newest cached rows.
            try
            {
                var allList =
                    FINCacheCoreManager.GetData<DynamicObjectCollection>(this.Context,
                        "SpliteTableLog");

                this.Model.DeleteEntryData("FLogEntity");

                // 添加全部详细日志
                if (!allList.IsEmpty())
                {
                    // Keeps the last 30, e.g. 45 cached rows skip 15 and keep rows 16 to 45; fewer
                    // than 30 are kept whole.
                    var list = allList.Count >= 30 ? allList.Skip(Math.Max(0, allList.Count - 30)).ToList() : allList.ToList();
                    var tipFirst = new DynamicObject(this.bindEntityRows.DynamicCollectionItemPropertyType);
                    // The tip's prefix says splitting is running below 100 and finished at 100 or
                    // more.
                    string progressTip = progressValue < 100
                        ? ResManager.LoadKDString("正在拆分中，", "0034861000022191", SubSystemType.FIN)
                        : ResManager.LoadKDString("拆分完成，", "0034861000022192", SubSystemType.FIN);
                    tipFirst["MESSAGE"] = string.Format(
                        ResManager.LoadKDString("{0}仅显示30条最新拆分详细进度信息，查看完整信息请点击查看拆分结果！", "0034861000022193", SubSystemType.FIN), progressTip);
                    this.bindEntityRows.Add(tipFirst);
                    foreach (var dataRow in list)
                    {
                        this.bindEntityRows.Add(dataRow);
                        this.View.UpdateView("FLogEntity");
                    }
                }
                this.View.UpdateView("FLogEntity");
            }
            catch (Exception exception)
            {
                // Errors are only logged, not shown, so polling goes on.
                LoggerWithContext.Error(base.Context, "HS", "ShowSpliteLog", exception);
            }
        }
    }
}
