/*
 * Hosts two child forms inside the panel-one container. After data binding, InitControl embeds the
 * business monitor form into FPanel and the risk monitor form into FPanel2, both through ShowForm.
 * Earlier, at model creation, FPanel1 gets its background colour.
 */
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Util;
using System;
using System.ComponentModel;

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm.JHWorkBench
{
    /// <summary>
    /// 计划工作台-面板一-表单插件
    /// </summary>
    [Description("计划工作台-面板一-表单插件")]
    public  class PlanWorkBenchH5_Panel01 : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// A missing FPanel1 is skipped rather than raising an error.
        /// </summary>
        public override void AfterCreateModelData(EventArgs e)
        {
            //设置背景色
            string[] spilitePanels = { "FPanel1" };
            for (int i = 0; i < spilitePanels.Length; i++)
            {
                var c = this.View.GetControl(spilitePanels[i]);
                if (c == null) continue;
                c.InvokeControlMethod("setBackColor", new object[] { "#EAECF2" });
            }
        }


        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            this.InitControl();
        }



        /// <summary>
        /// 初始化控件
        /// </summary>
        private void InitControl()
        {
            this.BindBusinesMonitor();
            this.BindRiskInsights();
        }

        /// <summary>
        /// 初始化业务监控表单
        /// </summary>
        private void BindBusinesMonitor()
        {
            ShowForm("PLN_WorkBench_BusinesMonitor", "FPanel");
        }

        /// <summary>
        /// 初始化风险洞察
        /// </summary>
        private void BindRiskInsights()
        {
            ShowForm("PLN_H5RiskMonitor", "FPanel2");

        }


        /// <summary>
        /// Each call builds a fresh show parameter with a new sequential GUID as its page id, so
        /// the two embedded forms get separate pages. Each opens in ADDNEW status inside the
        /// container whose key is tagetKey.
        /// </summary>
        private void ShowForm(string formId, string tagetKey)
        {
            var para = new BillShowParameter();
            para.OpenStyle.ShowType = ShowType.InContainer;
            para.PageId = SequentialGuid.NewGuid().ToString();
            para.Status = OperationStatus.ADDNEW;
            para.FormId = formId;
            para.OpenStyle.TagetKey = tagetKey;
            View.ShowForm(para);
        }
    }
}
