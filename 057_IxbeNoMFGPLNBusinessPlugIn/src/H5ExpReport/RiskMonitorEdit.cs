/*
 * Shows a planning workbench risk card with four figures: the cloud inspection exception count,
 * the material reserve exception count, the days since the last global planning calculation and
 * the days since logs were last cleared. When the model is created it styles the four refresh
 * buttons. After data binding it styles the title, panels and labels for the client type, then
 * loads all four figures through PlanPlatForgaldeRoHelper using the current Context. Clicking a
 * figure opens a related form as a child page, and each refresh button reloads only its own
 * figure.
 */
using System;

using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;

using IxbeNo.MFG.ServiceHelper;
using System.ComponentModel;
using IxbeNo.MFG.ServiceHelper.PLN;
using Kingdee.BOS.Resource;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.BusinessCommon.BillPlugIn;

using IxbeNo.Core.MFG.PLN.ParamOption;

namespace IxbeNo.MFG.PLN.Business.PlugIn.H5ExpReport
{
    /// <summary>
    /// 计划工作台-风险洞察
    /// </summary>
    [Description("计划工作台-风险洞察")]
    public class RiskMonitorEdit : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// Unlike InitControl, these calls make no null check, so each of the four refresh button
        /// keys must exist on the form or the call throws.
        /// </summary>
        public override void AfterCreateModelData(EventArgs e)
        {
            base.AfterCreateModelData(e);
            // 刷新按钮样式
            View.GetControl<Button>("FBTNREFRESH1").InvokeControlMethod("setStylekey", "kd-h5cardconsole-refreshbtn");
            View.GetControl<Button>("FBTNREFRESH2").InvokeControlMethod("setStylekey", "kd-h5cardconsole-refreshbtn");
            View.GetControl<Button>("FBTNREFRESH3").InvokeControlMethod("setStylekey", "kd-h5cardconsole-refreshbtn");
            View.GetControl<Button>("FBTNREFRESH4").InvokeControlMethod("setStylekey", "kd-h5cardconsole-refreshbtn");
        }

        /// <summary>
        /// Styling runs before the figures load, and both run again on every bind.
        /// </summary>
        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            InitControl();
            GetMonitorData();
        }

        /// <summary>
        /// 初始化控件样式
        /// </summary>
        private void InitControl()
        {
            // 先处理标题栏样式
            Control titleControl = View.GetControl<Control>("FLblTitle");
            if (titleControl != null)
            {
                // Mobile clients get inline CSS through setStylekey; other clients get a named
                // style class through the StyleKey property.
                if (View.ClientType == ClientType.Mobile)
                {
                    titleControl.InvokeControlMethod("setStylekey", "font-size:16px;color:#333333;line-height:21px;font-family:Microsoft YaHei");
                }
                else
                {
                    titleControl.SetCustomPropertyValue("StyleKey", "kd-smartcard-title");
                }
            }

            // Divider panels get a light grey background; a panel key that is not on the form is
            // skipped.
            string[] splitPanels = new string[] { "FPanelSplit01", "FPanelSplit02", "FPanelSplit03" };            
            for (int i = 0; i < splitPanels.Length; i++)
            {
                Control item = View.GetControl<Control>(splitPanels[i]);
                if (item != null)
                {
                    item.InvokeControlMethod("setBackColor", "#DDDDDD");
                }
            }

            // 处理数字标签字体大小
            string[] labels1 = { "FLblScheduleExpNum", "FLblScheduleExpNumRed", "FLblReserveExpNum", "FLblReserveExpNumRed", "FLblNotGlobalCalDays", "FLblNotClearLogDays" };
            for (int i = 0; i < labels1.Length; i++)
            {
                Control item = View.GetControl<Control>(labels1[i]);
                if (item != null)
                {
                    // The two day-count labels get a smaller font than the four count labels: 2em
                    // against 4em on mobile, and 28 against 48 elsewhere. On mobile the day-count
                    // labels also get a top margin.
                    if (View.ClientType == ClientType.Mobile)
                    {
                        if (labels1[i] == "FLblNotGlobalCalDays" || labels1[i] == "FLblNotClearLogDays")
                        {
                            item.InvokeControlMethod("setInlineStyleValue", "font-size:2em;color:#7f93bc;font-family:Microsoft YaHei,SimHei;text-align:center;margin-top:15px");
                        }
                        else
                        {
                            item.InvokeControlMethod("setInlineStyleValue", "font-size:4em;color:#7f93bc;font-family:Microsoft YaHei,SimHei;text-align:center;");
                        }
                    }
                    else
                    {
                        if (labels1[i] == "FLblNotGlobalCalDays" || labels1[i] == "FLblNotClearLogDays")
                        {
                            item.SetCustomPropertyValue("FontSize", "28");
                        }
                        else
                        {
                            item.SetCustomPropertyValue("FontSize", "48");
                        }
                        // Non-mobile clients also centre the content and set the font through
                        // separate properties, because the inline CSS above is only applied on
                        // mobile.
                        item.InvokeControlMethod("SetContentCenter", 3);
                        item.SetCustomPropertyValue("style", 3);
                        item.SetCustomPropertyValue("FontName", "Microsoft YaHei");
                    }
                }
            }

            // 处理描述标签字体大小
            string[] labels2 = { "FLblScheduleException", "FLblReserveException", "FLblNotGlobalCal", "FNotClearLog" };
            for (int i = 0; i < labels2.Length; i++)
            {
                Control item = View.GetControl<Control>(labels2[i]);
                if (item != null)
                {
                    // These description labels are the ones whose text the loaders below rewrite;
                    // this block only sets their look.
                    if (View.ClientType == ClientType.Mobile)
                    {
                        item.InvokeControlMethod("setStylekey", "font-size:14px;color:#666;font-family:Microsoft YaHei;text-align:center;");
                    }
                    else
                    {
                        item.SetCustomPropertyValue("HorizontalContentAlignment", "center");
                        item.InvokeControlMethod("SetContentCenter", 3);
                        item.SetCustomPropertyValue("FontName", "Microsoft YaHei");
                    }
                }
            }
        }

        /// <summary>
        /// 按钮和标签点击事件
        /// </summary>
        /// <param name="e"></param>
        public override void AfterButtonClick(AfterButtonClickEventArgs e)
        {
            base.AfterButtonClick(e);
            // The key is upper-cased before matching, so the case used in the form metadata does
            // not matter. The normal and red labels of each count open the same form.
            switch (e.Key.ToUpperInvariant())
            {
                case "FLBLSCHEDULEEXPNUM":
                case "FLBLSCHEDULEEXPNUMRED":
                    var param1 = new DynamicFormShowParameter();
                    param1.FormId = "HS_PatrolServiceSeting";
                    param1.ParentPageId = View.PageId;
                    // Each click gets a new page id, so every opened form is a separate child page
                    // of this card.
                    param1.PageId = Guid.NewGuid().ToString();
                    // Only the inspection form receives a custom parameter, passed as a fixed
                    // string.
                    param1.CustomParams["PATCustomParameter"] = "PLN,6002,ENG,SCGL,WWGL";
                    this.View.ShowForm(param1);
                    break;
                case "FLBLRESERVEEXPNUM":
                case "FLBLRESERVEEXPNUMRED":
                    var param2 = new DynamicFormShowParameter();
                    param2.FormId = "PLN_ReserveDataAnalysis";
                    param2.ParentPageId = View.PageId;
                    param2.PageId = Guid.NewGuid().ToString();
                    this.View.ShowForm(param2);
                    break;
                case "FLBLNOTGLOBALCALDAYS":
                    var param3 = new DynamicFormShowParameter();
                    param3.FormId = "PLN_MRPCALCWIZARD";
                    param3.ParentPageId = View.PageId;
                    param3.PageId = Guid.NewGuid().ToString();
                    this.View.ShowForm(param3);
                    break;
                case "FLBLNOTCLEARLOGDAYS":
                    var param4 = new DynamicFormShowParameter();
                    param4.FormId = "PLN_MRPCalDataAnalysis";
                    param4.ParentPageId = View.PageId;
                    param4.PageId = Guid.NewGuid().ToString();
                    this.View.ShowForm(param4);
                    break;
                // Refresh buttons reload one figure each and do not re-run InitControl, so styling
                // set at bind time stays.
                case "FBTNREFRESH1":
                    getNotScheduleLabel();
                    break;
                case "FBTNREFRESH2":
                    getNotReserveChkLabel();
                    break;
                case "FBTNREFRESH3":
                    getNotGlobalPLNCalLabel();
                    break;
                case "FBTNREFRESH4":
                    getNotClearLogLabel();
                    break;
            }
        }

        /// <summary>
        /// 获取监控指标数据
        /// </summary>
        private void GetMonitorData()
        {
            // These are the figures loaded when the card is bound; each refresh button reloads
            // its own figure afterwards.
            getNotScheduleLabel();
            // Each loader reads its labels and writes them independently, so the order of these
            // calls does not matter.
            getNotReserveChkLabel();
            getNotGlobalPLNCalLabel();
            getNotClearLogLabel();
        }

        /// <summary>
        /// 获取云巡检异常数
        /// </summary>
        private void getNotScheduleLabel()
        {
            Boolean isSchedule = PlanPlatForgaldeRoHelper.IsSchedule(Context);
            Control lblAbnorScheduleNum = View.GetControl<Control>("FLblScheduleExpNum");
            Control lblAbnorScheduleNumRed = View.GetControl<Control>("FLblScheduleExpNumRed");
            // Both labels are shown first and the branch then hides one. Without this reset, a
            // count of "0" on load hides the red label, and a later refresh returning "5" would
            // leave both labels hidden.
            lblAbnorScheduleNum.Visible = true;
            lblAbnorScheduleNumRed.Visible = true;
            String abnorSchedule = PlanPlatForgaldeRoHelper.GetAbnorScheduleCount(Context);
            // This is a string comparison, so only the exact text "0" counts as zero and goes in
            // the normal label. Any other text, for example "3", goes in the red label.
            if (abnorSchedule == "0")
            {
                lblAbnorScheduleNum.Text = abnorSchedule;
                lblAbnorScheduleNumRed.Visible = false;
            }
            else
            {
                lblAbnorScheduleNumRed.Text = abnorSchedule;
                lblAbnorScheduleNum.Visible = false;
            }
            // The day count goes into the description text. For example, "7" gives "云巡检异常数" and
            // "(7天未巡检)" on two lines, split by the \r\n.
            String notSchDays = PlanPlatForgaldeRoHelper.GetNotScheduleDays(Context);
            Control lblScheduleException = View.GetControl<Control>("FLblScheduleException");
            lblScheduleException.SetValue(String.Format("云巡检异常数\r\n({0}天未巡检)", notSchDays));
        }

        /// <summary>
        /// 获取备料异常数
        /// </summary>
        private void getNotReserveChkLabel()
        {
            Control lblReserveExpNum = View.GetControl<Control>("FLblReserveExpNum");
            Control lblReserveExpNumRed = View.GetControl<Control>("FLblReserveExpNumRed");
            lblReserveExpNum.Visible = true;
            lblReserveExpNumRed.Visible = true;
            // The result is turned into a string so that the same "0" check and visible-label swap
            // as the inspection count apply.
            string reserveException = PlanPlatForgaldeRoHelper.GetReserveExceptData(Context).ToString();
            if (reserveException == "0")
            {
                lblReserveExpNum.Text = reserveException;
                lblReserveExpNumRed.Visible = false;
            }
            else
            {
                lblReserveExpNumRed.Text = reserveException;
                lblReserveExpNum.Visible = false;
            }
        }

        /// <summary>
        /// 获取N天未做全局运算
        /// </summary>
        private void getNotGlobalPLNCalLabel()
        {
            Control lblNotGlobalCal = View.GetControl<Control>("FLblNotGlobalCal");
            String notGlobalPLNCal = PlanPlatForgaldeRoHelper.GetNotGlobalPLNCal(Context);
            // For example, "5" gives "5天未做全局运算" with the three-day advice on a second line.
            lblNotGlobalCal.SetValue(String.Format("{0}天未做全局运算\r\n(建议至少3天做一次)", notGlobalPLNCal));
        }

        /// <summary>
        /// 获取N天未清理的日志
        /// </summary>
        private void getNotClearLogLabel()
        {
            // FNotClearLog is the description label that InitControl styles in its second label
            // list. Its text carries the day count, for example "12天的日志未清理" followed by the 30-day
            // advice.
            Control lblNotClearLog = View.GetControl<Control>("FNotClearLog");
            String lblNotClearLogDays = PlanPlatForgaldeRoHelper.GetNotClearLogDays(Context);
            lblNotClearLog.SetValue(String.Format("{0}天的日志未清理\r\n(建议日志不超过30天)", lblNotClearLogDays));
        }

    }
}
