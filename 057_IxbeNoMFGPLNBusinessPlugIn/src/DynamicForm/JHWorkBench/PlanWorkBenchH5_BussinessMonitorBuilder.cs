/*
 * Web form builder that paints three numeric labels of the business monitor panel in a fixed blue
 * (#0E8BEB) as their controls are created. Other controls keep their default styling.
 */
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using System;
using System.ComponentModel;
using System.Linq;

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm.JHWorkBench
{
    /// <summary>
    /// 业务监控表单构建插件
    /// </summary>
    [Description("业务监控表单构建插件")]
    public class PlanWorkBenchH5_BussinessMonitorBuilder : AbstractDynamicWebFormBuilderPlugIn
    {
        // 样式
        string[] numLabels = new string[] { "FLblNumSaleOrderQty", "FLblNumForeCastOrderQty", "FLblNumPlanRunTimes" };
        public override void CreateControl(CreateControlEventArgs e)
        {
            base.CreateControl(e);
            string key = e.ControlAppearance.Key;
            // Matching is on exact, case-sensitive control keys.
            if (numLabels.Contains(key))
            {
                e.Control["forecolor"] = "#0E8BEB";
            }
        }

    }
}
