/*
 * Sets label text colors when a web form's controls are created, choosing the color by the
 * control's appearance key. The key is upper-cased, so matching ignores case; any unlisted control
 * keeps its default color.
 */
using System;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.Metadata;

namespace IxbeNo.MFG.PLN.Business.PlugIn.H5ExpReport
{
    public class RiskMonitorBuilder : AbstractDynamicWebFormBuilderPlugIn
    {
        public override void CreateControl(CreateControlEventArgs e)
        {
            base.CreateControl(e);
            var fieldKey = e.ControlAppearance.Key.ToUpperInvariant();
            switch (fieldKey)
            {
                case "FLBLSCHEDULEEXPNUMRED":  // 排产异常数红色
                case "FLBLRESERVEEXPNUMRED":   // 预留异常数红色
                    e.Control["forecolor"] = "#e43f49";  // 设置文本为红色
                    break;
                case "FLBLRESERVEEXPNUM":       // 预留异常数
                case "FLBLNOTGLOBALCALDAYS":       // 未全局计算天数
                    e.Control["forecolor"] = "#0E8BEB";  // 设置文本为蓝色
                    break;
            }
        }
    }
}
