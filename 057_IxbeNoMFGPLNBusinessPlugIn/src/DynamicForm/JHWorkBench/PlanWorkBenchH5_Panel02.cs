/*
 * Hosts two child forms inside the panel-two container. After data binding, InitControl embeds the
 * running-operations form into FPanel on the left and the exception-info form into FPanel3 on the
 * right, each through ShowForm. At model creation FPanel2 gets its background colour, and a
 * missing panel is skipped.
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
    /// 计划工作台-面板二-表单插件
    /// </summary>
    [Description("计划工作台-面板二-表单插件")]
    public  class PlanWorkBenchH5_Panel02 : AbstractDynamicFormPlugIn
    {
        public override void AfterCreateModelData(EventArgs e)
        {
            //设置背景色
            string[] spilitePanels = { "FPanel2" };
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
            this.BindLeft();
            this.BindRight();
        }

        /// <summary>
        /// 正在运行的运算
        /// </summary>
        private void BindLeft()
        {
            ShowForm("PLN_WorkBench_Running", "FPanel");
        }

        /// <summary>
        /// 例外信息
        /// </summary>
        private void BindRight()
        {
            ShowForm("PLN_WorkBenchExceptioninfo", "FPanel3");

        }


        /// <summary>
        /// As in the panel-one form, a new sequential GUID page id per call keeps the two embedded
        /// forms apart. Each opens in ADDNEW status in the container named by tagetKey.
        /// </summary>
        private void ShowForm(string formId,string tagetKey)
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
