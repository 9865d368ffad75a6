/*
 * As each control of the exception form is created, the builder checks the control's key against
 * numLabels and sets a fore colour only on the two listed keys.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using System;
using System.ComponentModel;
using System.Linq;

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm.JHWorkBench
{
    /// <summary>
    /// 例外信息表单构建插件
    /// </summary>
    [Description("例外信息表单构建插件")]
    public class PlanWorkBenchH5_ExceptionBuilder : AbstractDynamicWebFormBuilderPlugIn
    {
        string[] numLabels =
        {
            "FNEXTBILLNO",
            "FPREBILLNO"
        };

        public override void CreateControl(CreateControlEventArgs e)
        {
            base.CreateControl(e);

            string controlKey = e.ControlAppearance.Key;
            // Contains uses ordinal string equality here, so a key must match in exact case.
            if (numLabels.Contains(controlKey))
            {
                e.Control["forecolor"] = "#0E8BEB";
            }
        }
    }
}
