/*
 * Drives a workbench card that shows three counts: sales orders, forecast orders and plan runs.
 * Each count is fetched from PlanPlatForgaldeRoHelper with the current context and written as text
 * into its number label. All three counts load together after data binding through GetMonitorData,
 * while each refresh button reloads only its own count. Clicking a number label opens the matching
 * list, or a log query form filtered by _filterStr to records created today. InitControl styles
 * the panels and labels, with one styling for the H5 mobile client and another for other clients.
 */
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Resource;
using IxbeNo.MFG.ServiceHelper.PLN;
using System;
using System.ComponentModel;
using System.Globalization;

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm.JHWorkBench
{
    /// <summary>
    /// 计划工作台-业务监控-表单插件
    /// </summary>
    [Description("计划工作台-业务监控-表单插件")]
    public class PlanWorkBenchH5_BussinessMonitor : PlanWorkBenchH5_Base
    {
        /// <summary>
        /// 日期查询过滤串
        /// </summary>
        private string _filterStr
        {
            // The string is rebuilt on every read, so a click after midnight filters on the new
            // day. Today's date is formatted as yyyy-MM-dd and compared with FCREATEDATE, so any
            // record created from the start of today onward matches.
            get
            {
                return $"FCREATEDATE >= DATE'{DateTime.Now.Date.ToString("yyyy-MM-dd", CultureInfo.InstalledUICulture)}'";

            }
        }

        /// <summary>
        /// 模型构造完成
        /// </summary>
        /// <param name="e"></param>
        public override void AfterCreateModelData(EventArgs e)
        {
            // All three refresh buttons get the same card-console style key once, when the model
            // is created.
            base.AfterCreateModelData(e);

            this.View.GetControl<Button>("FBTNREFRESH1").InvokeControlMethod("setStylekey", new object[] { "kd-h5cardconsole-refreshbtn"});
            this.View.GetControl<Button>("FBTNREFRESH2").InvokeControlMethod("setStylekey", new object[] { "kd-h5cardconsole-refreshbtn" });
            this.View.GetControl<Button>("FBTNREFRESH3").InvokeControlMethod("setStylekey", new object[] { "kd-h5cardconsole-refreshbtn" });

        }



        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            // All three counts load after binding, so the card shows figures without the user
            // pressing a refresh button.
            this.GetMonitorData();
        }

        /// <summary>
        /// 按钮点击
        /// </summary>
        /// <param name="e"></param>
        public override void AfterButtonClick(AfterButtonClickEventArgs e)
        {
            base.AfterButtonClick(e);
            // Keys are upper-cased before matching, so a control declared as FLblNumSaleOrderQty
            // still reaches the FLBLNUMSALEORDERQTY case; unknown keys fall to default and do
            // nothing.
            switch (e.Key.ToUpperInvariant())
            {
                case "FLBLNUMSALEORDERQTY":
                    {
                        base.ShowListForm("SAL_SaleOrder", "", "4b1b1c34b4e54940872d9bef7b520579");
                    }
                    break;

                case "FLBLNUMFORECASTORDERQTY":
                    {
                        base.ShowListForm("PLN_FORECAST","", "6374c684bc7fb4");
                    }
                    break;
                // The plan-run label opens a generic tree form template rather than a list. The
                // JSON parameters name the bill to show, pass the today-only filter as
                // MasterDataFilter and ask for the first page tab, and the caption comes from a
                // localized resource string.
                case "FLBLNUMPLANRUNTIMES":
                    {
                        var formId = "MFG_TreeDFormTemplate";
                        JSONObject jsonObject = new JSONObject();
                        jsonObject.Add("ShowFirstPanel", "true");//构建表单是显示第一个页面签
                        jsonObject.Add("MasterDataFilter", this._filterStr);
                        jsonObject.Add("BillKey", IxbeNo.Core.MFG.MFGFormIdConst.SubSys_PLN.PlanMrpLogBill);
                        base.ShowDynamicForm(formId, jsonObject, ResManager.LoadKDString("运算日志查询", "0151515153521030049908", SubSystemType.MFG));
                    }
                    break;

                // Each refresh button reloads only its own count, leaving the other two labels as
                // they were.
                case "FBTNREFRESH1":
                    {
                        this.GetMonitorSaleOrderCount();
                    }
                    break;

                case "FBTNREFRESH2":
                    {
                        this.GetMonitortForeCastOrderCount();
                    }
                    break;
                case "FBTNREFRESH3":
                    {
                        this.GetGetMonitorPlanRunTimes();
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 初始化控件
        /// </summary>
        protected override void InitControl()
        {
            base.InitControl();

            //设置背景色
            string[] spilitePanels01 = { "FPanelSplit01", "FPanelSplit02" };
            // One control variable is reused across the loop, and a panel missing from the view is
            // skipped instead of raising an error.
            Control control;
            for (int i = 0; i < spilitePanels01.Length; i++)
            {
                control = this.View.GetControl(spilitePanels01[i]);
                if (control == null) continue;
                control.InvokeControlMethod("setBackColor", new object[] { "#DDDDDD" });
            }

            //数量标签设置
            string[] numLbl = { "FLblNumSaleOrderQty", "FLblNumForeCastOrderQty", "FLblNumPlanRunTimes" };
            for (int i = 0; i < numLbl.Length; i++)
            {
                Control c = this.View.GetControl(numLbl[i]);
                if (c == null) continue;

                // The H5 mobile client takes inline CSS, while other clients are styled through
                // custom properties plus a SetContentCenter call with argument 3; the two branches
                // express the same large, centred figure in different ways.
                if (this.View.ClientType == Kingdee.BOS.ClientType.H5mobile)
                {
                    c.InvokeControlMethod("setInlineStyleValue", new object[] { "font-size:4em;font-family:Microsoft YaHei,SimHei;text-align:center;" });
                }
                else
                {
                    c.SetCustomPropertyValue("FontSize", "48");
                    c.InvokeControlMethod("SetContentCenter", new object[] { 3 });
                    c.SetCustomPropertyValue("style", 3);
                    c.SetCustomPropertyValue("FontName", "Microsoft YaHei");
                }


            }

            //标题标签
            string[] lblTitles = { "FLblSaleOrderQty", "FLblForeCastOrderQty", "FLblPlanRunTimes" };
            for (int i = 0; i < lblTitles.Length; i++)
            {
                Control c = this.View.GetControl(lblTitles[i]);
                if (c == null) continue;

                // Title labels follow the same split: a style string on H5 mobile, and centred
                // alignment plus a font name on other clients.
                if (this.View.ClientType == Kingdee.BOS.ClientType.H5mobile)
                {
                    c.InvokeControlMethod("setStylekey", new object[] { "font-size:14px;font-family:Microsoft YaHei;text-align:center;" });
                }
                else
                {
                    c.SetCustomPropertyValue("HorizontalContentAlignment","center");

                    c.InvokeControlMethod("SetContentCenter", new object[] { 3 });
                    c.SetCustomPropertyValue("FontName", "Microsoft YaHei");
                }

            }

        }



        /// <summary>
        /// 获取销售订单数量
        /// </summary>
        private void GetMonitorSaleOrderCount()
        {
            // The helper returns an int for the current context; for example, 7 becomes the label
            // text "7".
            int count = PlanPlatForgaldeRoHelper.GetSaleOrderCountToday(this.Context);
            this.View.GetControl("FLblNumSaleOrderQty").Text = count.ToString();
        }

        /// <summary>
        /// 获取预测订单数量
        /// </summary>
        private void GetMonitortForeCastOrderCount()
        {
            int count = PlanPlatForgaldeRoHelper.GetForeCastOrderCountToday(this.Context);
            this.View.GetControl("FLblNumForeCastOrderQty").Text = count.ToString();
        }

        /// <summary>
        /// 获取计划运算次数
        /// </summary>
        private void GetGetMonitorPlanRunTimes()
        {
            int count = PlanPlatForgaldeRoHelper.GetPlanRunTimesToday(this.Context);
            this.View.GetControl("FLblNumPlanRunTimes").Text = count.ToString();
        }

        /// <summary>
        /// 刷新数据
        /// </summary>
        private void GetMonitorData()
        {
            // The three calls do not depend on each other: each fetches and writes one label, so a
            // change to one helper method affects only its own label.
            this.GetMonitorSaleOrderCount();
            this.GetMonitortForeCastOrderCount();
            this.GetGetMonitorPlanRunTimes();
        }
    }
}
